/*
 * Holds two day numbers, a previous and a next sell day, in a FlatBuffers table. Readers view the
 * table in place, and writers add both fields between StartObject(2) and EndObject.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct SellTimeState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static SellTimeState GetRootAsSellTimeState(ByteBuffer _bb) { return GetRootAsSellTimeState(_bb, new SellTimeState()); }
  public static SellTimeState GetRootAsSellTimeState(ByteBuffer _bb, SellTimeState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public SellTimeState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Field 0 sits at vtable offset 4. An absent field reads 0, the same as an explicitly added 0,
  /// because the builder skips values equal to the default.
  /// </summary>
  public uint PreviousSellDay { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  /// <summary>
  /// No ordering between the two days is checked here. Whatever pair was written reads back
  /// unchanged.
  /// </summary>
  public uint NextSellDay { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }

  public static Offset<SellTimeState> CreateSellTimeState(FlatBufferBuilder builder,
      uint previousSellDay = 0,
      uint nextSellDay = 0) {
    builder.StartObject(2);
    SellTimeState.AddNextSellDay(builder, nextSellDay);
    SellTimeState.AddPreviousSellDay(builder, previousSellDay);
    return SellTimeState.EndSellTimeState(builder);
  }

  public static void StartSellTimeState(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddPreviousSellDay(FlatBufferBuilder builder, uint previousSellDay) { builder.AddUint(0, previousSellDay, 0); }
  public static void AddNextSellDay(FlatBufferBuilder builder, uint nextSellDay) { builder.AddUint(1, nextSellDay, 0); }
  public static Offset<SellTimeState> EndSellTimeState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<SellTimeState>(o);
  }
}


}
