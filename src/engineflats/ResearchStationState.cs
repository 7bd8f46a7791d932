/*
 * Describes a research station's timed activity in a FlatBuffers table: a start time and duration
 * as floats, a mode enum stored as one byte, and a 16-bit sampling-data value. Readers use GetRoot
 * or __assign and then the properties, each falling back to its default when the field is absent;
 * writers use CreateResearchStationState or the Start/Add/End sequence on one builder.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ResearchStationState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ResearchStationState GetRootAsResearchStationState(ByteBuffer _bb) { return GetRootAsResearchStationState(_bb, new ResearchStationState()); }
  public static ResearchStationState GetRootAsResearchStationState(ByteBuffer _bb, ResearchStationState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ResearchStationState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public float StartTime { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  public float Duration { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  /// <summary>
  /// The mode is stored as a raw byte and cast to the enum, so a byte outside the defined members
  /// comes back as an unnamed enum value rather than being rejected.
  /// </summary>
  public ResearchStationMode CurrentMode { get { int o = __p.__offset(8); return o != 0 ? (ResearchStationMode)__p.bb.Get(o + __p.bb_pos) : ResearchStationMode.Idle; } }
  public ushort CurrentSamplingData { get { int o = __p.__offset(10); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }

  public static Offset<ResearchStationState> CreateResearchStationState(FlatBufferBuilder builder,
      float startTime = 0.0f,
      float duration = 0.0f,
      ResearchStationMode currentMode = ResearchStationMode.Idle,
      ushort currentSamplingData = 0) {
    builder.StartObject(4);
    // Both floats are added first, then the 2-byte ushort, then the 1-byte mode, widest first to
    // keep padding low.
    ResearchStationState.AddDuration(builder, duration);
    ResearchStationState.AddStartTime(builder, startTime);
    ResearchStationState.AddCurrentSamplingData(builder, currentSamplingData);
    ResearchStationState.AddCurrentMode(builder, currentMode);
    return ResearchStationState.EndResearchStationState(builder);
  }

  public static void StartResearchStationState(FlatBufferBuilder builder) { builder.StartObject(4); }
  public static void AddStartTime(FlatBufferBuilder builder, float startTime) { builder.AddFloat(0, startTime, 0.0); }
  public static void AddDuration(FlatBufferBuilder builder, float duration) { builder.AddFloat(1, duration, 0.0); }
  /// <summary>
  /// A mode whose byte value is 0 is not written, and an absent field reads back as Idle in the
  /// getter.
  /// </summary>
  public static void AddCurrentMode(FlatBufferBuilder builder, ResearchStationMode currentMode) { builder.AddByte(2, (byte)currentMode, 0); }
  public static void AddCurrentSamplingData(FlatBufferBuilder builder, ushort currentSamplingData) { builder.AddUshort(3, currentSamplingData, 0); }
  public static Offset<ResearchStationState> EndResearchStationState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ResearchStationState>(o);
  }
}


}
