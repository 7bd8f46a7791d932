/*
 * Carries a single conveyor id in a one-field table, built either with CreateConveyorEndState or
 * with Start, AddConveyorID and End.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ConveyorEndState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ConveyorEndState GetRootAsConveyorEndState(ByteBuffer _bb) { return GetRootAsConveyorEndState(_bb, new ConveyorEndState()); }
  public static ConveyorEndState GetRootAsConveyorEndState(ByteBuffer _bb, ConveyorEndState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ConveyorEndState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// A missing field reads as 0, and AddConveyorID leaves out a 0 because it equals the default, so
  /// an absent id and an id of 0 read the same.
  /// </summary>
  public uint ConveyorID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }

  public static Offset<ConveyorEndState> CreateConveyorEndState(FlatBufferBuilder builder,
      uint conveyorID = 0) {
    // One vtable slot is reserved, matching field id 0 in AddConveyorID.
    builder.StartObject(1);
    ConveyorEndState.AddConveyorID(builder, conveyorID);
    return ConveyorEndState.EndConveyorEndState(builder);
  }

  public static void StartConveyorEndState(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddConveyorID(FlatBufferBuilder builder, uint conveyorID) { builder.AddUint(0, conveyorID, 0); }
  public static Offset<ConveyorEndState> EndConveyorEndState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ConveyorEndState>(o);
  }
}


}
