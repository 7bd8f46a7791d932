/*
 * Wraps a single unsigned 32-bit object ID in a FlatBuffers table that a builder writes and a
 * reader views in place in a ByteBuffer.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ObjectDeleted : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ObjectDeleted GetRootAsObjectDeleted(ByteBuffer _bb) { return GetRootAsObjectDeleted(_bb, new ObjectDeleted()); }
  public static ObjectDeleted GetRootAsObjectDeleted(ByteBuffer _bb, ObjectDeleted obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ObjectDeleted __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Returns 0 when the slot is missing, so an object ID of 0 cannot be told apart from an unset
  /// one.
  /// </summary>
  public uint ObjectID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }

  public static Offset<ObjectDeleted> CreateObjectDeleted(FlatBufferBuilder builder,
      uint objectID = 0) {
    // StartObject(1) reserves one vtable slot. The builder rejects starting this table while
    // another table is still open.
    builder.StartObject(1);
    ObjectDeleted.AddObjectID(builder, objectID);
    return ObjectDeleted.EndObjectDeleted(builder);
  }

  public static void StartObjectDeleted(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddObjectID(FlatBufferBuilder builder, uint objectID) { builder.AddUint(0, objectID, 0); }
  public static Offset<ObjectDeleted> EndObjectDeleted(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ObjectDeleted>(o);
  }
};


}
