/*
 * Reads and writes a FlatBuffers table with one unsigned object ID field. A reader wraps a
 * position in a ByteBuffer without copying it, and each property read goes back to that buffer. A
 * writer uses a FlatBufferBuilder, either through CreateObjectIDMessage or through the Start, Add,
 * End sequence that it wraps.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ObjectIDMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ObjectIDMessage GetRootAsObjectIDMessage(ByteBuffer _bb) { return GetRootAsObjectIDMessage(_bb, new ObjectIDMessage()); }
  /// <summary>
  /// The root table is found by reading the int at the buffer's Position as an offset from that
  /// Position. For example, if Position is 0 and it holds 12, the table sits at 12.
  /// </summary>
  public static ObjectIDMessage GetRootAsObjectIDMessage(ByteBuffer _bb, ObjectIDMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ObjectIDMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Vtable offset 4 is field slot 0. A vtable entry of 0 means the field was never written, so the
  /// reader falls back to 0.
  /// </summary>
  public uint ObjectID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }

  public static Offset<ObjectIDMessage> CreateObjectIDMessage(FlatBufferBuilder builder,
      uint objectID = 0) {
    builder.StartObject(1);
    ObjectIDMessage.AddObjectID(builder, objectID);
    return ObjectIDMessage.EndObjectIDMessage(builder);
  }

  public static void StartObjectIDMessage(FlatBufferBuilder builder) { builder.StartObject(1); }
  /// <summary>
  /// A value equal to the default 0 is not written unless the builder forces defaults, which is why
  /// the reader needs its 0 fallback.
  /// </summary>
  public static void AddObjectID(FlatBufferBuilder builder, uint objectID) { builder.AddUint(0, objectID, 0); }
  public static Offset<ObjectIDMessage> EndObjectIDMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ObjectIDMessage>(o);
  }
};


}
