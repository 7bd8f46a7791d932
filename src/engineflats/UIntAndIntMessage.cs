/*
 * Pairs an unsigned 32-bit value with a signed 32-bit value in one FlatBuffers table. Both getters
 * locate their field through the vtable at read time, and both Create and the Start/Add/End
 * sequence write the same two slots.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct UIntAndIntMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static UIntAndIntMessage GetRootAsUIntAndIntMessage(ByteBuffer _bb) { return GetRootAsUIntAndIntMessage(_bb, new UIntAndIntMessage()); }
  public static UIntAndIntMessage GetRootAsUIntAndIntMessage(ByteBuffer _bb, UIntAndIntMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public UIntAndIntMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public uint UintData { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  /// <summary>
  /// IntData is signed, so negative values round-trip unchanged. Only 0 is dropped at write time,
  /// and it comes back through the default branch.
  /// </summary>
  public int IntData { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetInt(o + __p.bb_pos) : (int)0; } }

  public static Offset<UIntAndIntMessage> CreateUIntAndIntMessage(FlatBufferBuilder builder,
      uint uintData = 0,
      int intData = 0) {
    builder.StartObject(2);
    // Both fields are four bytes wide. Adding IntData first changes only where its bytes sit in
    // the table, not what either getter returns, because each getter finds its field through its
    // own slot.
    UIntAndIntMessage.AddIntData(builder, intData);
    UIntAndIntMessage.AddUintData(builder, uintData);
    return UIntAndIntMessage.EndUIntAndIntMessage(builder);
  }

  public static void StartUIntAndIntMessage(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddUintData(FlatBufferBuilder builder, uint uintData) { builder.AddUint(0, uintData, 0); }
  public static void AddIntData(FlatBufferBuilder builder, int intData) { builder.AddInt(1, intData, 0); }
  public static Offset<UIntAndIntMessage> EndUIntAndIntMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<UIntAndIntMessage>(o);
  }
};


}
