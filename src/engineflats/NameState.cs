namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct NameState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static NameState GetRootAsNameState(ByteBuffer _bb) { return GetRootAsNameState(_bb, new NameState()); }
  public static NameState GetRootAsNameState(ByteBuffer _bb, NameState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public NameState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public string Name { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetNameBytes() { return __p.__vector_as_span<byte>(4); }
#else
  public ArraySegment<byte>? GetNameBytes() { return __p.__vector_as_arraysegment(4); }
#endif
  public byte[] GetNameArray() { return __p.__vector_as_array<byte>(4); }

  public static Offset<NameState> CreateNameState(FlatBufferBuilder builder,
      StringOffset nameOffset = default(StringOffset)) {
    builder.StartObject(1);
    NameState.AddName(builder, nameOffset);
    return NameState.EndNameState(builder);
  }

  public static void StartNameState(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddName(FlatBufferBuilder builder, StringOffset nameOffset) { builder.AddOffset(0, nameOffset.Value, 0); }
  public static Offset<NameState> EndNameState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<NameState>(o);
  }
};


}
