namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct InfoState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static InfoState GetRootAsInfoState(ByteBuffer _bb) { return GetRootAsInfoState(_bb, new InfoState()); }
  public static InfoState GetRootAsInfoState(ByteBuffer _bb, InfoState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public InfoState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public string InfoLocStr { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetInfoLocStrBytes() { return __p.__vector_as_span<byte>(4); }
#else
  public ArraySegment<byte>? GetInfoLocStrBytes() { return __p.__vector_as_arraysegment(4); }
#endif
  public byte[] GetInfoLocStrArray() { return __p.__vector_as_array<byte>(4); }
  public string ReplacementParams(int j) { int o = __p.__offset(6); return o != 0 ? __p.__string(__p.__vector(o) + j * 4) : null; }
  public int ReplacementParamsLength { get { int o = __p.__offset(6); return o != 0 ? __p.__vector_len(o) : 0; } }

  public static Offset<InfoState> CreateInfoState(FlatBufferBuilder builder,
      StringOffset infoLocStrOffset = default(StringOffset),
      VectorOffset replacementParamsOffset = default(VectorOffset)) {
    builder.StartObject(2);
    InfoState.AddReplacementParams(builder, replacementParamsOffset);
    InfoState.AddInfoLocStr(builder, infoLocStrOffset);
    return InfoState.EndInfoState(builder);
  }

  public static void StartInfoState(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddInfoLocStr(FlatBufferBuilder builder, StringOffset infoLocStrOffset) { builder.AddOffset(0, infoLocStrOffset.Value, 0); }
  public static void AddReplacementParams(FlatBufferBuilder builder, VectorOffset replacementParamsOffset) { builder.AddOffset(1, replacementParamsOffset.Value, 0); }
  public static VectorOffset CreateReplacementParamsVector(FlatBufferBuilder builder, StringOffset[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
  public static void StartReplacementParamsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static Offset<InfoState> EndInfoState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<InfoState>(o);
  }
};


}
