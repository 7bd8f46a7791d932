/*
 * Pairs an unsigned 32-bit value with a byte in a general-purpose FlatBuffers table. The same slot
 * numbers tie writing to reading: UintData is slot 0 at vtable offset 4, and ByteData is slot 1 at
 * offset 6.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct UIntAndByteMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static UIntAndByteMessage GetRootAsUIntAndByteMessage(ByteBuffer _bb) { return GetRootAsUIntAndByteMessage(_bb, new UIntAndByteMessage()); }
  public static UIntAndByteMessage GetRootAsUIntAndByteMessage(ByteBuffer _bb, UIntAndByteMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public UIntAndByteMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public uint UintData { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  /// <summary>
  /// Reads one byte at the field's absolute position. It returns 0 when that byte was omitted
  /// because it equalled the default 0 at write time.
  /// </summary>
  public byte ByteData { get { int o = __p.__offset(6); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }

  public static Offset<UIntAndByteMessage> CreateUIntAndByteMessage(FlatBufferBuilder builder,
      uint uintData = 0,
      byte byteData = 0) {
    // StartObject(2) reserves exactly the two slots filled below. The four-byte uint is added
    // before the one-byte field, so the wider field gets aligned first.
    builder.StartObject(2);
    UIntAndByteMessage.AddUintData(builder, uintData);
    UIntAndByteMessage.AddByteData(builder, byteData);
    return UIntAndByteMessage.EndUIntAndByteMessage(builder);
  }

  public static void StartUIntAndByteMessage(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddUintData(FlatBufferBuilder builder, uint uintData) { builder.AddUint(0, uintData, 0); }
  public static void AddByteData(FlatBufferBuilder builder, byte byteData) { builder.AddByte(1, byteData, 0); }
  public static Offset<UIntAndByteMessage> EndUIntAndByteMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<UIntAndByteMessage>(o);
  }
};


}
