namespace engineflats
{

using global::System;
using global::FlatBuffers;

/// <summary>
/// Fixed 8-byte inline struct: the entity id at byte 0 and the slot index at byte 4.
/// </summary>
public struct ConnectionEntity : IFlatbufferObject
{
  private Struct __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ConnectionEntity __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public uint EntityId { get { return __p.bb.GetUint(__p.bb_pos + 0); } }
  public int Slot { get { return __p.bb.GetInt(__p.bb_pos + 4); } }

  public static Offset<ConnectionEntity> CreateConnectionEntity(FlatBufferBuilder builder, uint EntityId, int Slot) {
    builder.Prep(4, 8);
    builder.PutInt(Slot);
    builder.PutUint(EntityId);
    return new Offset<ConnectionEntity>(builder.Offset);
  }
}


}
