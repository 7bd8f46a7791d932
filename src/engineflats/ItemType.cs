namespace engineflats
{

using global::System;
using global::FlatBuffers;

/// <summary>
/// Fixed 8-byte inline struct: the item kind in byte 0, three padding bytes, then the id at byte 4.
/// </summary>
public struct ItemType : IFlatbufferObject
{
  private Struct __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ItemType __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public ItemTypes Type { get { return (ItemTypes)__p.bb.Get(__p.bb_pos + 0); } }
  public uint Id { get { return __p.bb.GetUint(__p.bb_pos + 4); } }

  public static Offset<ItemType> CreateItemType(FlatBufferBuilder builder, ItemTypes Type, uint Id) {
    builder.Prep(4, 8);
    builder.PutUint(Id);
    builder.Pad(3);
    builder.PutByte((byte)Type);
    return new Offset<ItemType>(builder.Offset);
  }
}


}
