/*
 * Reads and writes a three-field FlatBuffers table that holds a float time and two signed bytes.
 * Readers wrap an existing buffer through GetRootAsMovementChangeMessage, and each property reads
 * its field from the buffer when accessed. Writers either call CreateMovementChangeMessage, or
 * call Start, the Add methods and End in that order on one builder with no other table open.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct MovementChangeMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static MovementChangeMessage GetRootAsMovementChangeMessage(ByteBuffer _bb) { return GetRootAsMovementChangeMessage(_bb, new MovementChangeMessage()); }
  /// <summary>
  /// The four bytes at the buffer's Position hold the distance to the root table, so a Position of
  /// 0 holding 12 puts the table at byte 12. Because obj is a struct passed by value, only the
  /// returned copy is set up.
  /// </summary>
  public static MovementChangeMessage GetRootAsMovementChangeMessage(ByteBuffer _bb, MovementChangeMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public MovementChangeMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// __offset(4) reads the vtable entry for field 0, since entries sit at 4 plus 2 per field id.
  /// The entry is 0 when the field was never written, and the getter then returns 0.
  /// </summary>
  public float Time { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  public sbyte X { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetSbyte(o + __p.bb_pos) : (sbyte)0; } }
  public sbyte Y { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetSbyte(o + __p.bb_pos) : (sbyte)0; } }

  public static Offset<MovementChangeMessage> CreateMovementChangeMessage(FlatBufferBuilder builder,
      float time = 0.0f,
      sbyte x = 0,
      sbyte y = 0) {
    // The four-byte float is added before the one-byte fields, so no padding is needed between
    // them. Slot ids, not the order of the Add calls, decide which getter reads each value.
    builder.StartObject(3);
    MovementChangeMessage.AddTime(builder, time);
    MovementChangeMessage.AddY(builder, y);
    MovementChangeMessage.AddX(builder, x);
    return MovementChangeMessage.EndMovementChangeMessage(builder);
  }

  public static void StartMovementChangeMessage(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddTime(FlatBufferBuilder builder, float time) { builder.AddFloat(0, time, 0.0f); }
  public static void AddX(FlatBufferBuilder builder, sbyte x) { builder.AddSbyte(1, x, 0); }
  public static void AddY(FlatBufferBuilder builder, sbyte y) { builder.AddSbyte(2, y, 0); }
  public static Offset<MovementChangeMessage> EndMovementChangeMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<MovementChangeMessage>(o);
  }
};


}
