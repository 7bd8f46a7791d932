/*
 * Keeps a list of sampling data type amounts in a FlatBuffers table whose one field is a vector of
 * fixed 8-byte structs stored inline, not offsets. Writers fill the vector between
 * StartStoredDataVector and the builder's EndVector, then start this table, add the vector's
 * offset and call End.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct SamplingDataStorageState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static SamplingDataStorageState GetRootAsSamplingDataStorageState(ByteBuffer _bb) { return GetRootAsSamplingDataStorageState(_bb, new SamplingDataStorageState()); }
  public static SamplingDataStorageState GetRootAsSamplingDataStorageState(ByteBuffer _bb, SamplingDataStorageState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public SamplingDataStorageState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Elements sit back to back, so element j starts at vector start + j × 8, index 3 at +24; j is
  /// not checked against StoredDataLength, and null comes back only when the vector is absent.
  /// </summary>
  public SamplingDataTypeAmount? StoredData(int j) { int o = __p.__offset(4); return o != 0 ? (SamplingDataTypeAmount?)(new SamplingDataTypeAmount()).__assign(__p.__vector(o) + j * 8, __p.bb) : null; }
  public int StoredDataLength { get { int o = __p.__offset(4); return o != 0 ? __p.__vector_len(o) : 0; } }

  public static Offset<SamplingDataStorageState> CreateSamplingDataStorageState(FlatBufferBuilder builder,
      VectorOffset storedDataOffset = default(VectorOffset)) {
    builder.StartObject(1);
    SamplingDataStorageState.AddStoredData(builder, storedDataOffset);
    return SamplingDataStorageState.EndSamplingDataStorageState(builder);
  }

  public static void StartSamplingDataStorageState(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddStoredData(FlatBufferBuilder builder, VectorOffset storedDataOffset) { builder.AddOffset(0, storedDataOffset.Value, 0); }
  /// <summary>
  /// Element size 8 and alignment 4 match SamplingDataTypeAmount; call CreateSamplingDataTypeAmount
  /// once per element, last element first, since the builder writes backwards.
  /// </summary>
  public static void StartStoredDataVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(8, numElems, 4); }
  public static Offset<SamplingDataStorageState> EndSamplingDataStorageState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<SamplingDataStorageState>(o);
  }
}


}
