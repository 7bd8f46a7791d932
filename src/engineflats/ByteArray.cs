namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ByteArray : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ByteArray GetRootAsByteArray(ByteBuffer _bb) { return GetRootAsByteArray(_bb, new ByteArray()); }
  public static ByteArray GetRootAsByteArray(ByteBuffer _bb, ByteArray obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ByteArray __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public byte Bytes(int j) { int o = __p.__offset(4); return o != 0 ? __p.bb.Get(__p.__vector(o) + j * 1) : (byte)0; }
  public int BytesLength { get { int o = __p.__offset(4); return o != 0 ? __p.__vector_len(o) : 0; } }
#if ENABLE_SPAN_T
  public Span<byte> GetBytesBytes() { int o = __p.__offset(4); return o != 0 ? __p.__vector_as_span<byte>(o, 1) : new Span<byte>(); }
#else
  public ArraySegment<byte>? GetBytesBytes() { return __p.__vector_as_arraysegment(4); }
#endif
  public byte[] GetBytesArray() { return __p.__vector_as_array<byte>(4); }

  public static Offset<ByteArray> CreateByteArray(FlatBufferBuilder builder,
      VectorOffset bytesOffset = default(VectorOffset)) {
    builder.StartObject(1);
    ByteArray.AddBytes(builder, bytesOffset);
    return ByteArray.EndByteArray(builder);
  }

  public static void StartByteArray(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddBytes(FlatBufferBuilder builder, VectorOffset bytesOffset) { builder.AddOffset(0, bytesOffset.Value, 0); }
  public static VectorOffset CreateBytesVector(FlatBufferBuilder builder, byte[] data) { builder.StartVector(1, data.Length, 1); for (int i = data.Length - 1; i >= 0; i--) builder.AddByte(data[i]); return builder.EndVector(); }
  public static void StartBytesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(1, numElems, 1); }
  public static Offset<ByteArray> EndByteArray(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ByteArray>(o);
  }
};


}
