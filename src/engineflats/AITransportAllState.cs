namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct AITransportAllState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static AITransportAllState GetRootAsAITransportAllState(ByteBuffer _bb) { return GetRootAsAITransportAllState(_bb, new AITransportAllState()); }
  public static AITransportAllState GetRootAsAITransportAllState(ByteBuffer _bb, AITransportAllState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public AITransportAllState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public uint InputInventories(int j) { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(__p.__vector(o) + j * 4) : (uint)0; }
  public int InputInventoriesLength { get { int o = __p.__offset(4); return o != 0 ? __p.__vector_len(o) : 0; } }
#if ENABLE_SPAN_T
  public Span<uint> GetInputInventoriesBytes() { int o = __p.__offset(4); return o != 0 ? __p.__vector_as_span<uint>(o, 4) : new Span<uint>(); }
#else
  public ArraySegment<byte>? GetInputInventoriesBytes() { return __p.__vector_as_arraysegment(4); }
#endif
  public uint[] GetInputInventoriesArray() { return __p.__vector_as_array<uint>(4); }
  public uint OutputInventories(int j) { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUint(__p.__vector(o) + j * 4) : (uint)0; }
  public int OutputInventoriesLength { get { int o = __p.__offset(6); return o != 0 ? __p.__vector_len(o) : 0; } }
#if ENABLE_SPAN_T
  public Span<uint> GetOutputInventoriesBytes() { int o = __p.__offset(6); return o != 0 ? __p.__vector_as_span<uint>(o, 4) : new Span<uint>(); }
#else
  public ArraySegment<byte>? GetOutputInventoriesBytes() { return __p.__vector_as_arraysegment(6); }
#endif
  public uint[] GetOutputInventoriesArray() { return __p.__vector_as_array<uint>(6); }

  public static Offset<AITransportAllState> CreateAITransportAllState(FlatBufferBuilder builder,
      VectorOffset inputInventoriesOffset = default(VectorOffset),
      VectorOffset outputInventoriesOffset = default(VectorOffset)) {
    builder.StartObject(2);
    AITransportAllState.AddOutputInventories(builder, outputInventoriesOffset);
    AITransportAllState.AddInputInventories(builder, inputInventoriesOffset);
    return AITransportAllState.EndAITransportAllState(builder);
  }

  public static void StartAITransportAllState(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddInputInventories(FlatBufferBuilder builder, VectorOffset inputInventoriesOffset) { builder.AddOffset(0, inputInventoriesOffset.Value, 0); }
  public static VectorOffset CreateInputInventoriesVector(FlatBufferBuilder builder, uint[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddUint(data[i]); return builder.EndVector(); }
  public static void StartInputInventoriesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static void AddOutputInventories(FlatBufferBuilder builder, VectorOffset outputInventoriesOffset) { builder.AddOffset(1, outputInventoriesOffset.Value, 0); }
  public static VectorOffset CreateOutputInventoriesVector(FlatBufferBuilder builder, uint[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddUint(data[i]); return builder.EndVector(); }
  public static void StartOutputInventoriesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static Offset<AITransportAllState> EndAITransportAllState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<AITransportAllState>(o);
  }
}


}
