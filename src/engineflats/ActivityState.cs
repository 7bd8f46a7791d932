/*
 * Records the activity category an entity is in and the uint id of the entity it acts on, as a
 * FlatBuffers table. Reads go through the vtable of the wrapped buffer. Writes use either the
 * single CreateActivityState call or StartActivityState, the Add methods and EndActivityState in
 * that order.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ActivityState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ActivityState GetRootAsActivityState(ByteBuffer _bb) { return GetRootAsActivityState(_bb, new ActivityState()); }
  public static ActivityState GetRootAsActivityState(ByteBuffer _bb, ActivityState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ActivityState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// The category is stored as a single byte and cast back on read; a missing field reads as Idle,
  /// and a byte with no named member still casts to an unnamed enum value.
  /// </summary>
  public ActivityCategory CurrentActivity { get { int o = __p.__offset(4); return o != 0 ? (ActivityCategory)__p.bb.Get(o + __p.bb_pos) : ActivityCategory.Idle; } }
  public uint OnEntity { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }

  public static Offset<ActivityState> CreateActivityState(FlatBufferBuilder builder,
      ActivityCategory currentActivity = ActivityCategory.Idle,
      uint onEntity = 0) {
    builder.StartObject(2);
    ActivityState.AddOnEntity(builder, onEntity);
    ActivityState.AddCurrentActivity(builder, currentActivity);
    return ActivityState.EndActivityState(builder);
  }

  public static void StartActivityState(FlatBufferBuilder builder) { builder.StartObject(2); }
  /// <summary>
  /// The cast keeps only one byte, so a category value must fit in 0 to 255 to come back unchanged.
  /// </summary>
  public static void AddCurrentActivity(FlatBufferBuilder builder, ActivityCategory currentActivity) { builder.AddByte(0, (byte)currentActivity, 0); }
  public static void AddOnEntity(FlatBufferBuilder builder, uint onEntity) { builder.AddUint(1, onEntity, 0); }
  public static Offset<ActivityState> EndActivityState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ActivityState>(o);
  }
};


}
