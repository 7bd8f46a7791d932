namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct HiddenResearchState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static HiddenResearchState GetRootAsHiddenResearchState(ByteBuffer _bb) { return GetRootAsHiddenResearchState(_bb, new HiddenResearchState()); }
  public static HiddenResearchState GetRootAsHiddenResearchState(ByteBuffer _bb, HiddenResearchState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public HiddenResearchState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public ushort HiddenResearchProjects(int j) { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUshort(__p.__vector(o) + j * 2) : (ushort)0; }
  public int HiddenResearchProjectsLength { get { int o = __p.__offset(4); return o != 0 ? __p.__vector_len(o) : 0; } }
#if ENABLE_SPAN_T
  public Span<ushort> GetHiddenResearchProjectsBytes() { int o = __p.__offset(4); return o != 0 ? __p.__vector_as_span<ushort>(o, 2) : new Span<ushort>(); }
#else
  public ArraySegment<byte>? GetHiddenResearchProjectsBytes() { return __p.__vector_as_arraysegment(4); }
#endif
  public ushort[] GetHiddenResearchProjectsArray() { return __p.__vector_as_array<ushort>(4); }

  public static Offset<HiddenResearchState> CreateHiddenResearchState(FlatBufferBuilder builder,
      VectorOffset hiddenResearchProjectsOffset = default(VectorOffset)) {
    builder.StartObject(1);
    HiddenResearchState.AddHiddenResearchProjects(builder, hiddenResearchProjectsOffset);
    return HiddenResearchState.EndHiddenResearchState(builder);
  }

  public static void StartHiddenResearchState(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddHiddenResearchProjects(FlatBufferBuilder builder, VectorOffset hiddenResearchProjectsOffset) { builder.AddOffset(0, hiddenResearchProjectsOffset.Value, 0); }
  public static VectorOffset CreateHiddenResearchProjectsVector(FlatBufferBuilder builder, ushort[] data) { builder.StartVector(2, data.Length, 2); for (int i = data.Length - 1; i >= 0; i--) builder.AddUshort(data[i]); return builder.EndVector(); }
  public static void StartHiddenResearchProjectsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(2, numElems, 2); }
  public static Offset<HiddenResearchState> EndHiddenResearchState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<HiddenResearchState>(o);
  }
}


}
