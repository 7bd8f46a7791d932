/*
 * Describes an entity transform as a FlatBuffers table with an inline Coordinate2 struct, a byte
 * rotation and a 32-bit entity ID. Readers get views into the shared ByteBuffer. Writers call
 * StartEntityTransformFlat, the Add methods and EndEntityTransformFlat.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct EntityTransformFlat : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static EntityTransformFlat GetRootAsEntityTransformFlat(ByteBuffer _bb) { return GetRootAsEntityTransformFlat(_bb, new EntityTransformFlat()); }
  public static EntityTransformFlat GetRootAsEntityTransformFlat(ByteBuffer _bb, EntityTransformFlat obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public EntityTransformFlat __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// The struct is stored inside the table, so its view points at the table position plus the field
  /// offset. Null means no position was written.
  /// </summary>
  public Coordinate2? Position { get { int o = __p.__offset(4); return o != 0 ? (Coordinate2?)(new Coordinate2()).__assign(o + __p.bb_pos, __p.bb) : null; } }
  public byte Rotation { get { int o = __p.__offset(6); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }
  public uint EntityID { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }

  public static void StartEntityTransformFlat(FlatBufferBuilder builder) { builder.StartObject(3); }
  /// <summary>
  /// The Coordinate2 must be written into the builder right before this call, after
  /// StartEntityTransformFlat, because struct fields live inline in the table.
  /// </summary>
  public static void AddPosition(FlatBufferBuilder builder, Offset<Coordinate2> positionOffset) { builder.AddStruct(0, positionOffset.Value, 0); }
  public static void AddRotation(FlatBufferBuilder builder, byte rotation) { builder.AddByte(1, rotation, 0); }
  public static void AddEntityID(FlatBufferBuilder builder, uint entityID) { builder.AddUint(2, entityID, 0); }
  public static Offset<EntityTransformFlat> EndEntityTransformFlat(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<EntityTransformFlat>(o);
  }
}


}
