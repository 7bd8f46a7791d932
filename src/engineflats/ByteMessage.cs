/*
 * Wraps a single byte in a one-slot FlatBuffers table. It is read through ByteData and written
 * through CreateByteMessage or through Start, AddByteData and End.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ByteMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ByteMessage GetRootAsByteMessage(ByteBuffer _bb) { return GetRootAsByteMessage(_bb, new ByteMessage()); }
  public static ByteMessage GetRootAsByteMessage(ByteBuffer _bb, ByteMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ByteMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// AddByteData drops a zero byte, and an absent field reads back as 0. A message carrying 0 is
  /// therefore stored as an empty table with the same meaning.
  /// </summary>
  public byte ByteData { get { int o = __p.__offset(4); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }

  public static Offset<ByteMessage> CreateByteMessage(FlatBufferBuilder builder,
      byte byteData = 0) {
    builder.StartObject(1);
    ByteMessage.AddByteData(builder, byteData);
    return ByteMessage.EndByteMessage(builder);
  }

  public static void StartByteMessage(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddByteData(FlatBufferBuilder builder, byte byteData) { builder.AddByte(0, byteData, 0); }
  public static Offset<ByteMessage> EndByteMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ByteMessage>(o);
  }
};


}
