/*
 * Records a belt's end entity, its speed in tiles per second, a check time and the distance moved
 * at that time, as four 4-byte fields in a table. Readers get 0 for any field that was not stored.
 * Writers either pass all four to CreateConveyorbeltState or add them one by one between
 * StartConveyorbeltState and EndConveyorbeltState.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ConveyorbeltState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ConveyorbeltState GetRootAsConveyorbeltState(ByteBuffer _bb) { return GetRootAsConveyorbeltState(_bb, new ConveyorbeltState()); }
  public static ConveyorbeltState GetRootAsConveyorbeltState(ByteBuffer _bb, ConveyorbeltState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ConveyorbeltState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public uint EndEntity { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  public float SpeedTilesPerSecond { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  public float CheckTime { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  /// <summary>
  /// Field id 3 sits in vtable slot 4 + 2 × 3 = 10.
  /// </summary>
  public float DistanceMovedAtCheckTime { get { int o = __p.__offset(10); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }

  public static Offset<ConveyorbeltState> CreateConveyorbeltState(FlatBufferBuilder builder,
      uint endEntity = 0,
      float speedTilesPerSecond = 0.0f,
      float checkTime = 0.0f,
      float distanceMovedAtCheckTime = 0.0f) {
    // All four fields are 4 bytes, so the reverse id order used here adds no padding. Any field
    // equal to 0 is skipped by the builder and reads back as 0.
    builder.StartObject(4);
    ConveyorbeltState.AddDistanceMovedAtCheckTime(builder, distanceMovedAtCheckTime);
    ConveyorbeltState.AddCheckTime(builder, checkTime);
    ConveyorbeltState.AddSpeedTilesPerSecond(builder, speedTilesPerSecond);
    ConveyorbeltState.AddEndEntity(builder, endEntity);
    return ConveyorbeltState.EndConveyorbeltState(builder);
  }

  public static void StartConveyorbeltState(FlatBufferBuilder builder) { builder.StartObject(4); }
  public static void AddEndEntity(FlatBufferBuilder builder, uint endEntity) { builder.AddUint(0, endEntity, 0); }
  /// <summary>
  /// The default is passed as a double 0.0; a speed of exactly 0 is not written.
  /// </summary>
  public static void AddSpeedTilesPerSecond(FlatBufferBuilder builder, float speedTilesPerSecond) { builder.AddFloat(1, speedTilesPerSecond, 0.0); }
  public static void AddCheckTime(FlatBufferBuilder builder, float checkTime) { builder.AddFloat(2, checkTime, 0.0); }
  public static void AddDistanceMovedAtCheckTime(FlatBufferBuilder builder, float distanceMovedAtCheckTime) { builder.AddFloat(3, distanceMovedAtCheckTime, 0.0); }
  public static Offset<ConveyorbeltState> EndConveyorbeltState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ConveyorbeltState>(o);
  }
}


}
