/*
 * Stores which object a buildable produces, plus a duration and a start time as floats, in a
 * three-slot FlatBuffers table. CreateBuildableState wraps Start, the three Add calls and End into
 * one call. The separate methods allow the same steps to be done by hand.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct BuildableState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static BuildableState GetRootAsBuildableState(ByteBuffer _bb) { return GetRootAsBuildableState(_bb, new BuildableState()); }
  public static BuildableState GetRootAsBuildableState(ByteBuffer _bb, BuildableState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public BuildableState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public ushort BuildsObjectID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }
  public float Duration { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  public float StartTime { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }

  public static Offset<BuildableState> CreateBuildableState(FlatBufferBuilder builder,
      ushort buildsObjectID = 0,
      float duration = 0.0f,
      float startTime = 0.0f) {
    // Fields go in largest first, the two 4-byte floats before the 2-byte ushort, so the builder
    // needs less alignment padding. The order does not change the slot numbers.
    builder.StartObject(3);
    BuildableState.AddStartTime(builder, startTime);
    BuildableState.AddDuration(builder, duration);
    BuildableState.AddBuildsObjectID(builder, buildsObjectID);
    return BuildableState.EndBuildableState(builder);
  }

  public static void StartBuildableState(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddBuildsObjectID(FlatBufferBuilder builder, ushort buildsObjectID) { builder.AddUshort(0, buildsObjectID, 0); }
  /// <summary>
  /// AddFloat skips the write when the value equals the default 0.0. A duration of exactly 0 is
  /// therefore stored as an absent field and read back as 0.
  /// </summary>
  public static void AddDuration(FlatBufferBuilder builder, float duration) { builder.AddFloat(1, duration, 0.0); }
  public static void AddStartTime(FlatBufferBuilder builder, float startTime) { builder.AddFloat(2, startTime, 0.0); }
  public static Offset<BuildableState> EndBuildableState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<BuildableState>(o);
  }
}


}
