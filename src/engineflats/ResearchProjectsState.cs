/*
 * Holds a list of in-progress research projects plus an unlocked tier byte in a FlatBuffers table.
 * The list is a vector of offsets to InProgressResearchProject tables, so those tables must be
 * finished first, then gathered into a vector, and only then may this table be started and both
 * fields added before End.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ResearchProjectsState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ResearchProjectsState GetRootAsResearchProjectsState(ByteBuffer _bb) { return GetRootAsResearchProjectsState(_bb, new ResearchProjectsState()); }
  public static ResearchProjectsState GetRootAsResearchProjectsState(ByteBuffer _bb, ResearchProjectsState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ResearchProjectsState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Each vector slot holds a 4-byte relative offset that __indirect follows to the project table,
  /// so index 2 reads the offset at vector start + 8. j is not checked against
  /// ResearchProjectsLength; null comes back only when the whole vector is absent.
  /// </summary>
  public InProgressResearchProject? ResearchProjects(int j) { int o = __p.__offset(4); return o != 0 ? (InProgressResearchProject?)(new InProgressResearchProject()).__assign(__p.__indirect(__p.__vector(o) + j * 4), __p.bb) : null; }
  public int ResearchProjectsLength { get { int o = __p.__offset(4); return o != 0 ? __p.__vector_len(o) : 0; } }
  public byte UnlockedTier { get { int o = __p.__offset(6); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }

  public static Offset<ResearchProjectsState> CreateResearchProjectsState(FlatBufferBuilder builder,
      VectorOffset researchProjectsOffset = default(VectorOffset),
      byte unlockedTier = 0) {
    builder.StartObject(2);
    // Field order in the table follows slot indices, so adding the vector offset before the byte
    // changes no lookup.
    ResearchProjectsState.AddResearchProjects(builder, researchProjectsOffset);
    ResearchProjectsState.AddUnlockedTier(builder, unlockedTier);
    return ResearchProjectsState.EndResearchProjectsState(builder);
  }

  public static void StartResearchProjectsState(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddResearchProjects(FlatBufferBuilder builder, VectorOffset researchProjectsOffset) { builder.AddOffset(0, researchProjectsOffset.Value, 0); }
  /// <summary>
  /// Offsets are added last to first because the builder grows backwards, which leaves data[0] at
  /// vector index 0.
  /// </summary>
  public static VectorOffset CreateResearchProjectsVector(FlatBufferBuilder builder, Offset<InProgressResearchProject>[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
  /// <summary>
  /// After this, the caller adds numElems offsets in reverse order and then calls the builder's
  /// EndVector.
  /// </summary>
  public static void StartResearchProjectsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static void AddUnlockedTier(FlatBufferBuilder builder, byte unlockedTier) { builder.AddByte(1, unlockedTier, 0); }
  public static Offset<ResearchProjectsState> EndResearchProjectsState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ResearchProjectsState>(o);
  }
}


}
