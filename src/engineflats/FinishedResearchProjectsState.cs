namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct FinishedResearchProjectsState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static FinishedResearchProjectsState GetRootAsFinishedResearchProjectsState(ByteBuffer _bb) { return GetRootAsFinishedResearchProjectsState(_bb, new FinishedResearchProjectsState()); }
  public static FinishedResearchProjectsState GetRootAsFinishedResearchProjectsState(ByteBuffer _bb, FinishedResearchProjectsState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public FinishedResearchProjectsState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public ushort ResearchProjects(int j) { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUshort(__p.__vector(o) + j * 2) : (ushort)0; }
  public int ResearchProjectsLength { get { int o = __p.__offset(4); return o != 0 ? __p.__vector_len(o) : 0; } }
#if ENABLE_SPAN_T
  public Span<ushort> GetResearchProjectsBytes() { int o = __p.__offset(4); return o != 0 ? __p.__vector_as_span<ushort>(o, 2) : new Span<ushort>(); }
#else
  public ArraySegment<byte>? GetResearchProjectsBytes() { return __p.__vector_as_arraysegment(4); }
#endif
  public ushort[] GetResearchProjectsArray() { return __p.__vector_as_array<ushort>(4); }

  public static Offset<FinishedResearchProjectsState> CreateFinishedResearchProjectsState(FlatBufferBuilder builder,
      VectorOffset researchProjectsOffset = default(VectorOffset)) {
    builder.StartObject(1);
    FinishedResearchProjectsState.AddResearchProjects(builder, researchProjectsOffset);
    return FinishedResearchProjectsState.EndFinishedResearchProjectsState(builder);
  }

  public static void StartFinishedResearchProjectsState(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddResearchProjects(FlatBufferBuilder builder, VectorOffset researchProjectsOffset) { builder.AddOffset(0, researchProjectsOffset.Value, 0); }
  public static VectorOffset CreateResearchProjectsVector(FlatBufferBuilder builder, ushort[] data) { builder.StartVector(2, data.Length, 2); for (int i = data.Length - 1; i >= 0; i--) builder.AddUshort(data[i]); return builder.EndVector(); }
  public static void StartResearchProjectsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(2, numElems, 2); }
  public static Offset<FinishedResearchProjectsState> EndFinishedResearchProjectsState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<FinishedResearchProjectsState>(o);
  }
}


}
