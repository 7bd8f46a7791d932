/*
 * Describes an assembly job as a four-field FlatBuffers table: start time and duration as floats,
 * the current blueprint as a uint, and the mode as a byte-sized enum. Reads look up fields through
 * the vtable and fall back to 0 or Idle. Writes use CreateAssemblyState, or the Start, Add and End
 * sequence on a single builder.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct AssemblyState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static AssemblyState GetRootAsAssemblyState(ByteBuffer _bb) { return GetRootAsAssemblyState(_bb, new AssemblyState()); }
  public static AssemblyState GetRootAsAssemblyState(ByteBuffer _bb, AssemblyState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public AssemblyState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public float StartTime { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  public float Duration { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  public uint CurrentBlueprint { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  /// <summary>
  /// Mode is slot 3 at vtable offset 10, kept as one byte and cast to AssemblyMode.
  /// </summary>
  public AssemblyMode CurrentMode { get { int o = __p.__offset(10); return o != 0 ? (AssemblyMode)__p.bb.Get(o + __p.bb_pos) : AssemblyMode.Idle; } }

  public static Offset<AssemblyState> CreateAssemblyState(FlatBufferBuilder builder,
      float startTime = 0.0f,
      float duration = 0.0f,
      uint currentBlueprint = 0,
      AssemblyMode currentMode = AssemblyMode.Idle) {
    builder.StartObject(4);
    // The three 4-byte fields precede the 1-byte mode, so the byte goes last and padding stays
    // small.
    AssemblyState.AddCurrentBlueprint(builder, currentBlueprint);
    AssemblyState.AddDuration(builder, duration);
    AssemblyState.AddStartTime(builder, startTime);
    AssemblyState.AddCurrentMode(builder, currentMode);
    return AssemblyState.EndAssemblyState(builder);
  }

  public static void StartAssemblyState(FlatBufferBuilder builder) { builder.StartObject(4); }
  /// <summary>
  /// The float is compared with the default 0.0, so a start time of exactly 0 is omitted and read
  /// back as 0 through the fallback in StartTime.
  /// </summary>
  public static void AddStartTime(FlatBufferBuilder builder, float startTime) { builder.AddFloat(0, startTime, 0.0); }
  public static void AddDuration(FlatBufferBuilder builder, float duration) { builder.AddFloat(1, duration, 0.0); }
  public static void AddCurrentBlueprint(FlatBufferBuilder builder, uint currentBlueprint) { builder.AddUint(2, currentBlueprint, 0); }
  public static void AddCurrentMode(FlatBufferBuilder builder, AssemblyMode currentMode) { builder.AddByte(3, (byte)currentMode, 0); }
  public static Offset<AssemblyState> EndAssemblyState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<AssemblyState>(o);
  }
}


}
