namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ConstructionPossibilitiesState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ConstructionPossibilitiesState GetRootAsConstructionPossibilitiesState(ByteBuffer _bb) { return GetRootAsConstructionPossibilitiesState(_bb, new ConstructionPossibilitiesState()); }
  public static ConstructionPossibilitiesState GetRootAsConstructionPossibilitiesState(ByteBuffer _bb, ConstructionPossibilitiesState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ConstructionPossibilitiesState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public ushort PossibleBuildables(int j) { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUshort(__p.__vector(o) + j * 2) : (ushort)0; }
  public int PossibleBuildablesLength { get { int o = __p.__offset(4); return o != 0 ? __p.__vector_len(o) : 0; } }
#if ENABLE_SPAN_T
  public Span<ushort> GetPossibleBuildablesBytes() { int o = __p.__offset(4); return o != 0 ? __p.__vector_as_span<ushort>(o, 2) : new Span<ushort>(); }
#else
  public ArraySegment<byte>? GetPossibleBuildablesBytes() { return __p.__vector_as_arraysegment(4); }
#endif
  public ushort[] GetPossibleBuildablesArray() { return __p.__vector_as_array<ushort>(4); }

  public static Offset<ConstructionPossibilitiesState> CreateConstructionPossibilitiesState(FlatBufferBuilder builder,
      VectorOffset possibleBuildablesOffset = default(VectorOffset)) {
    builder.StartObject(1);
    ConstructionPossibilitiesState.AddPossibleBuildables(builder, possibleBuildablesOffset);
    return ConstructionPossibilitiesState.EndConstructionPossibilitiesState(builder);
  }

  public static void StartConstructionPossibilitiesState(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddPossibleBuildables(FlatBufferBuilder builder, VectorOffset possibleBuildablesOffset) { builder.AddOffset(0, possibleBuildablesOffset.Value, 0); }
  public static VectorOffset CreatePossibleBuildablesVector(FlatBufferBuilder builder, ushort[] data) { builder.StartVector(2, data.Length, 2); for (int i = data.Length - 1; i >= 0; i--) builder.AddUshort(data[i]); return builder.EndVector(); }
  public static void StartPossibleBuildablesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(2, numElems, 2); }
  public static Offset<ConstructionPossibilitiesState> EndConstructionPossibilitiesState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ConstructionPossibilitiesState>(o);
  }
}


}
