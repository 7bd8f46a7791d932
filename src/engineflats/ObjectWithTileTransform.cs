/*
 * Reads and writes a FlatBuffers table that pairs an object ID with an optional inline Coordinate2
 * tile position and a byte rotation. A reader wraps a buffer position and fetches each field when
 * asked, returning defaults for fields missing from the vtable. There is no one-call create
 * method, so a writer must call StartObjectWithTileTransform, then the Add methods, then
 * EndObjectWithTileTransform, all on one builder.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ObjectWithTileTransform : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ObjectWithTileTransform GetRootAsObjectWithTileTransform(ByteBuffer _bb) { return GetRootAsObjectWithTileTransform(_bb, new ObjectWithTileTransform()); }
  public static ObjectWithTileTransform GetRootAsObjectWithTileTransform(ByteBuffer _bb, ObjectWithTileTransform obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ObjectWithTileTransform __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public uint ObjectID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  /// <summary>
  /// The tile position is stored inline in the table, so the accessor points a Coordinate2 at the
  /// field's position. A null result, rather than a zero coordinate, means the field was not
  /// written.
  /// </summary>
  public Coordinate2? TilePos { get { int o = __p.__offset(6); return o != 0 ? (Coordinate2?)(new Coordinate2()).__assign(o + __p.bb_pos, __p.bb) : null; } }
  /// <summary>
  /// Vtable offsets 4, 6 and 8 map to slots 0, 1 and 2, following the pattern 4 + 2 × slot.
  /// </summary>
  public byte Rotation { get { int o = __p.__offset(8); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }

  public static void StartObjectWithTileTransform(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddObjectID(FlatBufferBuilder builder, uint objectID) { builder.AddUint(0, objectID, 0); }
  /// <summary>
  /// The Coordinate2 must be written to the builder just before this call, while the table is open,
  /// because the struct is nested inline at the builder's current offset.
  /// </summary>
  public static void AddTilePos(FlatBufferBuilder builder, Offset<Coordinate2> tilePosOffset) { builder.AddStruct(1, tilePosOffset.Value, 0); }
  public static void AddRotation(FlatBufferBuilder builder, byte rotation) { builder.AddByte(2, rotation, 0); }
  public static Offset<ObjectWithTileTransform> EndObjectWithTileTransform(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ObjectWithTileTransform>(o);
  }
};


}
