namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct PlotState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static PlotState GetRootAsPlotState(ByteBuffer _bb) { return GetRootAsPlotState(_bb, new PlotState()); }
  public static PlotState GetRootAsPlotState(ByteBuffer _bb, PlotState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public PlotState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public string SceneName { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetSceneNameBytes() { return __p.__vector_as_span<byte>(4); }
#else
  public ArraySegment<byte>? GetSceneNameBytes() { return __p.__vector_as_arraysegment(4); }
#endif
  public byte[] GetSceneNameArray() { return __p.__vector_as_array<byte>(4); }

  public static Offset<PlotState> CreatePlotState(FlatBufferBuilder builder,
      StringOffset sceneNameOffset = default(StringOffset)) {
    builder.StartObject(1);
    PlotState.AddSceneName(builder, sceneNameOffset);
    return PlotState.EndPlotState(builder);
  }

  public static void StartPlotState(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddSceneName(FlatBufferBuilder builder, StringOffset sceneNameOffset) { builder.AddOffset(0, sceneNameOffset.Value, 0); }
  public static Offset<PlotState> EndPlotState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<PlotState>(o);
  }
};


}
