/*
 * Holds two unsigned 32-bit values as one FlatBuffers table, with First in slot 0 and Second in
 * slot 1. Readers use the getters on a buffer located by GetRootAsUIntPairMessage; writers use
 * CreateUIntPairMessage or Start, AddFirst/AddSecond and End on one builder.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct UIntPairMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static UIntPairMessage GetRootAsUIntPairMessage(ByteBuffer _bb) { return GetRootAsUIntPairMessage(_bb, new UIntPairMessage()); }
  public static UIntPairMessage GetRootAsUIntPairMessage(ByteBuffer _bb, UIntPairMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public UIntPairMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// First and Second are told apart only by slot, First at vtable offset 4 and Second at offset 6,
  /// whatever order their bytes were written in.
  /// </summary>
  public uint First { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  public uint Second { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }

  public static Offset<UIntPairMessage> CreateUIntPairMessage(FlatBufferBuilder builder,
      uint first = 0,
      uint second = 0) {
    builder.StartObject(2);
    // Second is added before First. Because both fields are four bytes, this order does not change
    // what either getter returns.
    UIntPairMessage.AddSecond(builder, second);
    UIntPairMessage.AddFirst(builder, first);
    return UIntPairMessage.EndUIntPairMessage(builder);
  }

  public static void StartUIntPairMessage(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddFirst(FlatBufferBuilder builder, uint first) { builder.AddUint(0, first, 0); }
  public static void AddSecond(FlatBufferBuilder builder, uint second) { builder.AddUint(1, second, 0); }
  public static Offset<UIntPairMessage> EndUIntPairMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<UIntPairMessage>(o);
  }
};


}
