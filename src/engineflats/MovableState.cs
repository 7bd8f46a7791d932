/*
 * Records a moving object's state at a time value, with its position and velocity held as inline
 * Vector2 structs read straight from the table. Writers open the table with StartMovableState, add
 * AtTime and the two vectors, and close it with EndMovableState; there is no one-call creator.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

/// <summary>
/// Position and velocity are inline Vector2 structs, so each must be created right before its Add
/// call while the table is open.
/// </summary>
public struct MovableState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static MovableState GetRootAsMovableState(ByteBuffer _bb) { return GetRootAsMovableState(_bb, new MovableState()); }
  public static MovableState GetRootAsMovableState(ByteBuffer _bb, MovableState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public MovableState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public float AtTime { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  /// <summary>
  /// The Vector2 sits inside the table at the field offset, so it is read without following a
  /// pointer. A missing field returns null rather than a zero vector.
  /// </summary>
  public Vector2? Position { get { int o = __p.__offset(6); return o != 0 ? (Vector2?)(new Vector2()).__assign(o + __p.bb_pos, __p.bb) : null; } }
  public Vector2? Velocity { get { int o = __p.__offset(8); return o != 0 ? (Vector2?)(new Vector2()).__assign(o + __p.bb_pos, __p.bb) : null; } }

  public static void StartMovableState(FlatBufferBuilder builder) { builder.StartObject(3); }
  /// <summary>
  /// An AtTime of 0.0 is not written, and the getter returns 0.0 for the absent field.
  /// </summary>
  public static void AddAtTime(FlatBufferBuilder builder, float atTime) { builder.AddFloat(0, atTime, 0.0f); }
  public static void AddPosition(FlatBufferBuilder builder, Offset<Vector2> positionOffset) { builder.AddStruct(1, positionOffset.Value, 0); }
  public static void AddVelocity(FlatBufferBuilder builder, Offset<Vector2> velocityOffset) { builder.AddStruct(2, velocityOffset.Value, 0); }
  public static Offset<MovableState> EndMovableState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<MovableState>(o);
  }
};


}
