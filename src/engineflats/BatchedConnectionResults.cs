namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct BatchedConnectionResults : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static BatchedConnectionResults GetRootAsBatchedConnectionResults(ByteBuffer _bb) { return GetRootAsBatchedConnectionResults(_bb, new BatchedConnectionResults()); }
  public static BatchedConnectionResults GetRootAsBatchedConnectionResults(ByteBuffer _bb, BatchedConnectionResults obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public BatchedConnectionResults __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public BatchedConnectionError Error { get { int o = __p.__offset(4); return o != 0 ? (BatchedConnectionError)__p.bb.Get(o + __p.bb_pos) : BatchedConnectionError.None; } }
  public ItemType? NewReservations(int j) { int o = __p.__offset(6); return o != 0 ? (ItemType?)(new ItemType()).__assign(__p.__vector(o) + j * 8, __p.bb) : null; }
  public int NewReservationsLength { get { int o = __p.__offset(6); return o != 0 ? __p.__vector_len(o) : 0; } }
  public int FromSlots(int j) { int o = __p.__offset(8); return o != 0 ? __p.bb.GetInt(__p.__vector(o) + j * 4) : 0; }
  public int FromSlotsLength { get { int o = __p.__offset(8); return o != 0 ? __p.__vector_len(o) : 0; } }
#if ENABLE_SPAN_T
  public Span<int> GetFromSlotsBytes() { int o = __p.__offset(8); return o != 0 ? __p.__vector_as_span<int>(o, 4) : new Span<int>(); }
#else
  public ArraySegment<byte>? GetFromSlotsBytes() { return __p.__vector_as_arraysegment(8); }
#endif
  public int[] GetFromSlotsArray() { return __p.__vector_as_array<int>(8); }
  public int ToSlots(int j) { int o = __p.__offset(10); return o != 0 ? __p.bb.GetInt(__p.__vector(o) + j * 4) : 0; }
  public int ToSlotsLength { get { int o = __p.__offset(10); return o != 0 ? __p.__vector_len(o) : 0; } }
#if ENABLE_SPAN_T
  public Span<int> GetToSlotsBytes() { int o = __p.__offset(10); return o != 0 ? __p.__vector_as_span<int>(o, 4) : new Span<int>(); }
#else
  public ArraySegment<byte>? GetToSlotsBytes() { return __p.__vector_as_arraysegment(10); }
#endif
  public int[] GetToSlotsArray() { return __p.__vector_as_array<int>(10); }

  public static Offset<BatchedConnectionResults> CreateBatchedConnectionResults(FlatBufferBuilder builder,
      BatchedConnectionError error = BatchedConnectionError.None,
      VectorOffset newReservationsOffset = default(VectorOffset),
      VectorOffset fromSlotsOffset = default(VectorOffset),
      VectorOffset toSlotsOffset = default(VectorOffset)) {
    builder.StartObject(4);
    BatchedConnectionResults.AddToSlots(builder, toSlotsOffset);
    BatchedConnectionResults.AddFromSlots(builder, fromSlotsOffset);
    BatchedConnectionResults.AddNewReservations(builder, newReservationsOffset);
    BatchedConnectionResults.AddError(builder, error);
    return BatchedConnectionResults.EndBatchedConnectionResults(builder);
  }

  public static void StartBatchedConnectionResults(FlatBufferBuilder builder) { builder.StartObject(4); }
  public static void AddError(FlatBufferBuilder builder, BatchedConnectionError error) { builder.AddByte(0, (byte)error, 0); }
  public static void AddNewReservations(FlatBufferBuilder builder, VectorOffset newReservationsOffset) { builder.AddOffset(1, newReservationsOffset.Value, 0); }
  public static void StartNewReservationsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(8, numElems, 4); }
  public static void AddFromSlots(FlatBufferBuilder builder, VectorOffset fromSlotsOffset) { builder.AddOffset(2, fromSlotsOffset.Value, 0); }
  public static VectorOffset CreateFromSlotsVector(FlatBufferBuilder builder, int[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddInt(data[i]); return builder.EndVector(); }
  public static void StartFromSlotsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static void AddToSlots(FlatBufferBuilder builder, VectorOffset toSlotsOffset) { builder.AddOffset(3, toSlotsOffset.Value, 0); }
  public static VectorOffset CreateToSlotsVector(FlatBufferBuilder builder, int[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddInt(data[i]); return builder.EndVector(); }
  public static void StartToSlotsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static Offset<BatchedConnectionResults> EndBatchedConnectionResults(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<BatchedConnectionResults>(o);
  }
}


}
