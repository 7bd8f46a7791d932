namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct NPCState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static NPCState GetRootAsNPCState(ByteBuffer _bb) { return GetRootAsNPCState(_bb, new NPCState()); }
  public static NPCState GetRootAsNPCState(ByteBuffer _bb, NPCState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public NPCState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public NPCFailState FailState { get { int o = __p.__offset(4); return o != 0 ? (NPCFailState)__p.bb.Get(o + __p.bb_pos) : NPCFailState.NoFailure; } }
  public uint FailStateParams(int j) { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUint(__p.__vector(o) + j * 4) : (uint)0; }
  public int FailStateParamsLength { get { int o = __p.__offset(6); return o != 0 ? __p.__vector_len(o) : 0; } }
#if ENABLE_SPAN_T
  public Span<uint> GetFailStateParamsBytes() { int o = __p.__offset(6); return o != 0 ? __p.__vector_as_span<uint>(o, 4) : new Span<uint>(); }
#else
  public ArraySegment<byte>? GetFailStateParamsBytes() { return __p.__vector_as_arraysegment(6); }
#endif
  public uint[] GetFailStateParamsArray() { return __p.__vector_as_array<uint>(6); }

  public static Offset<NPCState> CreateNPCState(FlatBufferBuilder builder,
      NPCFailState failState = NPCFailState.NoFailure,
      VectorOffset failStateParamsOffset = default(VectorOffset)) {
    builder.StartObject(2);
    NPCState.AddFailStateParams(builder, failStateParamsOffset);
    NPCState.AddFailState(builder, failState);
    return NPCState.EndNPCState(builder);
  }

  public static void StartNPCState(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddFailState(FlatBufferBuilder builder, NPCFailState failState) { builder.AddByte(0, (byte)failState, 0); }
  public static void AddFailStateParams(FlatBufferBuilder builder, VectorOffset failStateParamsOffset) { builder.AddOffset(1, failStateParamsOffset.Value, 0); }
  public static VectorOffset CreateFailStateParamsVector(FlatBufferBuilder builder, uint[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddUint(data[i]); return builder.EndVector(); }
  public static void StartFailStateParamsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static Offset<NPCState> EndNPCState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<NPCState>(o);
  }
};


}
