namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct SamplingStationState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static SamplingStationState GetRootAsSamplingStationState(ByteBuffer _bb) { return GetRootAsSamplingStationState(_bb, new SamplingStationState()); }
  public static SamplingStationState GetRootAsSamplingStationState(ByteBuffer _bb, SamplingStationState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public SamplingStationState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public float StartTime { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  public float Duration { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  public SamplingStationMode CurrentMode { get { int o = __p.__offset(8); return o != 0 ? (SamplingStationMode)__p.bb.Get(o + __p.bb_pos) : SamplingStationMode.Idle; } }
  public uint AllowedModules(int j) { int o = __p.__offset(10); return o != 0 ? __p.bb.GetUint(__p.__vector(o) + j * 4) : (uint)0; }
  public int AllowedModulesLength { get { int o = __p.__offset(10); return o != 0 ? __p.__vector_len(o) : 0; } }
#if ENABLE_SPAN_T
  public Span<uint> GetAllowedModulesBytes() { int o = __p.__offset(10); return o != 0 ? __p.__vector_as_span<uint>(o, 4) : new Span<uint>(); }
#else
  public ArraySegment<byte>? GetAllowedModulesBytes() { return __p.__vector_as_arraysegment(10); }
#endif
  public uint[] GetAllowedModulesArray() { return __p.__vector_as_array<uint>(10); }
  public ushort Module { get { int o = __p.__offset(12); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }

  public static Offset<SamplingStationState> CreateSamplingStationState(FlatBufferBuilder builder,
      float startTime = 0.0f,
      float duration = 0.0f,
      SamplingStationMode currentMode = SamplingStationMode.Idle,
      VectorOffset allowedModulesOffset = default(VectorOffset),
      ushort module = 0) {
    builder.StartObject(5);
    SamplingStationState.AddAllowedModules(builder, allowedModulesOffset);
    SamplingStationState.AddDuration(builder, duration);
    SamplingStationState.AddStartTime(builder, startTime);
    SamplingStationState.AddModule(builder, module);
    SamplingStationState.AddCurrentMode(builder, currentMode);
    return SamplingStationState.EndSamplingStationState(builder);
  }

  public static void StartSamplingStationState(FlatBufferBuilder builder) { builder.StartObject(5); }
  public static void AddStartTime(FlatBufferBuilder builder, float startTime) { builder.AddFloat(0, startTime, 0.0); }
  public static void AddDuration(FlatBufferBuilder builder, float duration) { builder.AddFloat(1, duration, 0.0); }
  public static void AddCurrentMode(FlatBufferBuilder builder, SamplingStationMode currentMode) { builder.AddByte(2, (byte)currentMode, 0); }
  public static void AddAllowedModules(FlatBufferBuilder builder, VectorOffset allowedModulesOffset) { builder.AddOffset(3, allowedModulesOffset.Value, 0); }
  public static VectorOffset CreateAllowedModulesVector(FlatBufferBuilder builder, uint[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddUint(data[i]); return builder.EndVector(); }
  public static void StartAllowedModulesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static void AddModule(FlatBufferBuilder builder, ushort module) { builder.AddUshort(4, module, 0); }
  public static Offset<SamplingStationState> EndSamplingStationState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<SamplingStationState>(o);
  }
}


}
