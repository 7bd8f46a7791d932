/*
 * Combines an unsigned 32-bit value and an unsigned 16-bit value in one FlatBuffers table. Reading
 * goes through the vtable slots at offsets 4 and 6, and writing goes through Create or through
 * Start, the two Add calls and End, in that order, on one builder.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct UIntAndUShortMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static UIntAndUShortMessage GetRootAsUIntAndUShortMessage(ByteBuffer _bb) { return GetRootAsUIntAndUShortMessage(_bb, new UIntAndUShortMessage()); }
  public static UIntAndUShortMessage GetRootAsUIntAndUShortMessage(ByteBuffer _bb, UIntAndUShortMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public UIntAndUShortMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public uint UintData { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  /// <summary>
  /// GetUshort reads two bytes at the field's absolute position, which is the in-table offset o
  /// plus the table start bb_pos.
  /// </summary>
  public ushort UshortData { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }

  public static Offset<UIntAndUShortMessage> CreateUIntAndUShortMessage(FlatBufferBuilder builder,
      uint uintData = 0,
      ushort ushortData = 0) {
    builder.StartObject(2);
    // The uint is added before the ushort, so the four-byte field is aligned first and the
    // two-byte field needs no padding after it.
    UIntAndUShortMessage.AddUintData(builder, uintData);
    UIntAndUShortMessage.AddUshortData(builder, ushortData);
    return UIntAndUShortMessage.EndUIntAndUShortMessage(builder);
  }

  public static void StartUIntAndUShortMessage(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddUintData(FlatBufferBuilder builder, uint uintData) { builder.AddUint(0, uintData, 0); }
  public static void AddUshortData(FlatBufferBuilder builder, ushort ushortData) { builder.AddUshort(1, ushortData, 0); }
  public static Offset<UIntAndUShortMessage> EndUIntAndUShortMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<UIntAndUShortMessage>(o);
  }
};


}
