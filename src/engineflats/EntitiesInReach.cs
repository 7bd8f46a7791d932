/*
 * Wraps a one-field FlatBuffers table holding a 32-bit integer, NumTilesReach. Reading goes
 * through GetRootAsEntitiesInReach or __assign, and writing goes through CreateEntitiesInReach or
 * the Start, Add and End calls on a FlatBufferBuilder.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct EntitiesInReach : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static EntitiesInReach GetRootAsEntitiesInReach(ByteBuffer _bb) { return GetRootAsEntitiesInReach(_bb, new EntitiesInReach()); }
  /// <summary>
  /// The root offset is relative to the buffer's position: position 8 holding 16 places the table
  /// at byte 24.
  /// </summary>
  public static EntitiesInReach GetRootAsEntitiesInReach(ByteBuffer _bb, EntitiesInReach obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public EntitiesInReach __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public int NumTilesReach { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetInt(o + __p.bb_pos) : 0; } }

  public static Offset<EntitiesInReach> CreateEntitiesInReach(FlatBufferBuilder builder,
      int numTilesReach = 0) {
    builder.StartObject(1);
    EntitiesInReach.AddNumTilesReach(builder, numTilesReach);
    return EntitiesInReach.EndEntitiesInReach(builder);
  }

  public static void StartEntitiesInReach(FlatBufferBuilder builder) { builder.StartObject(1); }
  /// <summary>
  /// The builder leaves out a value equal to the default 0, and the getter then returns 0.
  /// </summary>
  public static void AddNumTilesReach(FlatBufferBuilder builder, int numTilesReach) { builder.AddInt(0, numTilesReach, 0); }
  public static Offset<EntitiesInReach> EndEntitiesInReach(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<EntitiesInReach>(o);
  }
}


}
