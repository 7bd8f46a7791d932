/*
 * Keeps two lists of tables, possible crafting jobs and a job queue, each stored as a vector of
 * offsets. Every PossibleCraftingJob and CraftingJob table must be ended first. Their offsets then
 * go through CreatePossibleJobsVector and CreateJobQueueVector, and both vector offsets are added
 * once the queue table is started.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct CraftingQueueState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static CraftingQueueState GetRootAsCraftingQueueState(ByteBuffer _bb) { return GetRootAsCraftingQueueState(_bb, new CraftingQueueState()); }
  public static CraftingQueueState GetRootAsCraftingQueueState(ByteBuffer _bb, CraftingQueueState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public CraftingQueueState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Each slot holds a 4-byte relative offset, and __indirect follows it from slot j to the table
  /// itself; null only means the vector is absent.
  /// </summary>
  public PossibleCraftingJob? PossibleJobs(int j) { int o = __p.__offset(4); return o != 0 ? (PossibleCraftingJob?)(new PossibleCraftingJob()).__assign(__p.__indirect(__p.__vector(o) + j * 4), __p.bb) : null; }
  public int PossibleJobsLength { get { int o = __p.__offset(4); return o != 0 ? __p.__vector_len(o) : 0; } }
  public CraftingJob? JobQueue(int j) { int o = __p.__offset(6); return o != 0 ? (CraftingJob?)(new CraftingJob()).__assign(__p.__indirect(__p.__vector(o) + j * 4), __p.bb) : null; }
  public int JobQueueLength { get { int o = __p.__offset(6); return o != 0 ? __p.__vector_len(o) : 0; } }

  public static Offset<CraftingQueueState> CreateCraftingQueueState(FlatBufferBuilder builder,
      VectorOffset possibleJobsOffset = default(VectorOffset),
      VectorOffset jobQueueOffset = default(VectorOffset)) {
    // Two slots: id 0 holds the possible jobs, and id 1 holds the queue.
    builder.StartObject(2);
    CraftingQueueState.AddJobQueue(builder, jobQueueOffset);
    CraftingQueueState.AddPossibleJobs(builder, possibleJobsOffset);
    return CraftingQueueState.EndCraftingQueueState(builder);
  }

  public static void StartCraftingQueueState(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddPossibleJobs(FlatBufferBuilder builder, VectorOffset possibleJobsOffset) { builder.AddOffset(0, possibleJobsOffset.Value, 0); }
  /// <summary>
  /// Offsets are added from the last array element to the first because the builder grows
  /// backwards, so data[0] ends up as index 0. An empty array yields a vector of length 0, and a
  /// null array throws at data.Length.
  /// </summary>
  public static VectorOffset CreatePossibleJobsVector(FlatBufferBuilder builder, Offset<PossibleCraftingJob>[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
  public static void StartPossibleJobsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static void AddJobQueue(FlatBufferBuilder builder, VectorOffset jobQueueOffset) { builder.AddOffset(1, jobQueueOffset.Value, 0); }
  /// <summary>
  /// Same layout as the possible-jobs vector: 4-byte offsets aligned to 4, added in reverse.
  /// </summary>
  public static VectorOffset CreateJobQueueVector(FlatBufferBuilder builder, Offset<CraftingJob>[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
  public static void StartJobQueueVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static Offset<CraftingQueueState> EndCraftingQueueState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<CraftingQueueState>(o);
  }
}


}
