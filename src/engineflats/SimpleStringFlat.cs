namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct SimpleStringFlat : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static SimpleStringFlat GetRootAsSimpleStringFlat(ByteBuffer _bb) { return GetRootAsSimpleStringFlat(_bb, new SimpleStringFlat()); }
  public static SimpleStringFlat GetRootAsSimpleStringFlat(ByteBuffer _bb, SimpleStringFlat obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public SimpleStringFlat __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public string StringContent { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetStringContentBytes() { return __p.__vector_as_span<byte>(4); }
#else
  public ArraySegment<byte>? GetStringContentBytes() { return __p.__vector_as_arraysegment(4); }
#endif
  public byte[] GetStringContentArray() { return __p.__vector_as_array<byte>(4); }

  public static Offset<SimpleStringFlat> CreateSimpleStringFlat(FlatBufferBuilder builder,
      StringOffset stringContentOffset = default(StringOffset)) {
    builder.StartObject(1);
    SimpleStringFlat.AddStringContent(builder, stringContentOffset);
    return SimpleStringFlat.EndSimpleStringFlat(builder);
  }

  public static void StartSimpleStringFlat(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddStringContent(FlatBufferBuilder builder, StringOffset stringContentOffset) { builder.AddOffset(0, stringContentOffset.Value, 0); }
  public static Offset<SimpleStringFlat> EndSimpleStringFlat(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<SimpleStringFlat>(o);
  }
};


}
