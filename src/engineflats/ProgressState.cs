namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ProgressState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ProgressState GetRootAsProgressState(ByteBuffer _bb) { return GetRootAsProgressState(_bb, new ProgressState()); }
  public static ProgressState GetRootAsProgressState(ByteBuffer _bb, ProgressState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ProgressState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public float Tiers(int j) { int o = __p.__offset(4); return o != 0 ? __p.bb.GetFloat(__p.__vector(o) + j * 4) : (float)0.0f; }
  public int TiersLength { get { int o = __p.__offset(4); return o != 0 ? __p.__vector_len(o) : 0; } }
#if ENABLE_SPAN_T
  public Span<float> GetTiersBytes() { int o = __p.__offset(4); return o != 0 ? __p.__vector_as_span<float>(o, 4) : new Span<float>(); }
#else
  public ArraySegment<byte>? GetTiersBytes() { return __p.__vector_as_arraysegment(4); }
#endif
  public float[] GetTiersArray() { return __p.__vector_as_array<float>(4); }
  public float CurrentProgress { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  public ChallengeState CurrentState { get { int o = __p.__offset(8); return o != 0 ? (ChallengeState)__p.bb.Get(o + __p.bb_pos) : ChallengeState.Pending; } }

  public static Offset<ProgressState> CreateProgressState(FlatBufferBuilder builder,
      VectorOffset tiersOffset = default(VectorOffset),
      float currentProgress = 0.0f,
      ChallengeState currentState = ChallengeState.Pending) {
    builder.StartObject(3);
    ProgressState.AddCurrentProgress(builder, currentProgress);
    ProgressState.AddTiers(builder, tiersOffset);
    ProgressState.AddCurrentState(builder, currentState);
    return ProgressState.EndProgressState(builder);
  }

  public static void StartProgressState(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddTiers(FlatBufferBuilder builder, VectorOffset tiersOffset) { builder.AddOffset(0, tiersOffset.Value, 0); }
  public static VectorOffset CreateTiersVector(FlatBufferBuilder builder, float[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddFloat(data[i]); return builder.EndVector(); }
  public static void StartTiersVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static void AddCurrentProgress(FlatBufferBuilder builder, float currentProgress) { builder.AddFloat(1, currentProgress, 0.0); }
  public static void AddCurrentState(FlatBufferBuilder builder, ChallengeState currentState) { builder.AddByte(2, (byte)currentState, 0); }
  public static Offset<ProgressState> EndProgressState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ProgressState>(o);
  }
}


}
