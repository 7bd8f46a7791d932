/*
 * Defines a fixed 12-byte FlatBuffers struct that is stored inline in its parent instead of
 * through a vtable. It holds a ConnectionEntity in bytes 0–7 and a split value in bytes 8–11.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct OutputConnectionEntity : IFlatbufferObject
{
  private Struct __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public OutputConnectionEntity __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public ConnectionEntity ConnectionEntity { get { return (new ConnectionEntity()).__assign(__p.bb_pos, __p.bb); } }
  public uint SplitValue { get { return __p.bb.GetUint(__p.bb_pos + 8); } }

  public static Offset<OutputConnectionEntity> CreateOutputConnectionEntity(FlatBufferBuilder builder, uint connectionEntity_EntityId, int connectionEntity_Slot, uint SplitValue) {
    // The builder writes from back to front. So the split value is put first, and the nested
    // entity's slot is put before its entity ID. This leaves the entity ID at the lowest address,
    // offset 0.
    builder.Prep(4, 12);
    builder.PutUint(SplitValue);
    builder.Prep(4, 8);
    builder.PutInt(connectionEntity_Slot);
    builder.PutUint(connectionEntity_EntityId);
    return new Offset<OutputConnectionEntity>(builder.Offset);
  }
};


}
