/*
 * Tracks one research project in progress as a FlatBuffers table holding a 16-bit project ID and a
 * vector of 8-byte SamplingDataTypeAmount structs. The vector must be finished in the builder
 * before StartInProgressResearchProject. Then its offset and the ID are added, and
 * EndInProgressResearchProject closes the table.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct InProgressResearchProject : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static InProgressResearchProject GetRootAsInProgressResearchProject(ByteBuffer _bb) { return GetRootAsInProgressResearchProject(_bb, new InProgressResearchProject()); }
  public static InProgressResearchProject GetRootAsInProgressResearchProject(ByteBuffer _bb, InProgressResearchProject obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public InProgressResearchProject __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public ushort ResearchProjectID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }
  /// <summary>
  /// Entry j lies at the vector base plus j times 8, so j = 2 reads from base + 16. j must be below
  /// RemainingSamplingDataLength. Null means the vector was never written.
  /// </summary>
  public SamplingDataTypeAmount? RemainingSamplingData(int j) { int o = __p.__offset(6); return o != 0 ? (SamplingDataTypeAmount?)(new SamplingDataTypeAmount()).__assign(__p.__vector(o) + j * 8, __p.bb) : null; }
  public int RemainingSamplingDataLength { get { int o = __p.__offset(6); return o != 0 ? __p.__vector_len(o) : 0; } }

  public static Offset<InProgressResearchProject> CreateInProgressResearchProject(FlatBufferBuilder builder,
      ushort researchProjectID = 0,
      VectorOffset remainingSamplingDataOffset = default(VectorOffset)) {
    builder.StartObject(2);
    // The 4-byte vector offset is added before the 2-byte ID, so the widest field goes first.
    InProgressResearchProject.AddRemainingSamplingData(builder, remainingSamplingDataOffset);
    InProgressResearchProject.AddResearchProjectID(builder, researchProjectID);
    return InProgressResearchProject.EndInProgressResearchProject(builder);
  }

  public static void StartInProgressResearchProject(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddResearchProjectID(FlatBufferBuilder builder, ushort researchProjectID) { builder.AddUshort(0, researchProjectID, 0); }
  public static void AddRemainingSamplingData(FlatBufferBuilder builder, VectorOffset remainingSamplingDataOffset) { builder.AddOffset(1, remainingSamplingDataOffset.Value, 0); }
  /// <summary>
  /// Elements are 8 bytes aligned to 4. The caller then writes each struct in reverse order and
  /// calls builder.EndVector to get the VectorOffset.
  /// </summary>
  public static void StartRemainingSamplingDataVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(8, numElems, 4); }
  public static Offset<InProgressResearchProject> EndInProgressResearchProject(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<InProgressResearchProject>(o);
  }
}


}
