/*
 * Reads and writes one conveyor content entry as a fixed-size struct that lives inline, inside a
 * vector or table, rather than as a separate object with a vtable.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

/// <summary>
/// 12-byte struct aligned to 4: ContentType at 0, 3 padding bytes, Id at 4, BeltDistanceAtStart at
/// 8.
/// </summary>
public struct ConveyorContentItem : IFlatbufferObject
{
  private Struct __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ConveyorContentItem __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public ConveyorContentType ContentType { get { return (ConveyorContentType)__p.bb.Get(__p.bb_pos + 0); } }
  public uint Id { get { return __p.bb.GetUint(__p.bb_pos + 4); } }
  public float BeltDistanceAtStart { get { return __p.bb.GetFloat(__p.bb_pos + 8); } }

  public static Offset<ConveyorContentItem> CreateConveyorContentItem(FlatBufferBuilder builder, ConveyorContentType ContentType, uint Id, float BeltDistanceAtStart) {
    // The builder writes backwards, so after aligning to 4 and reserving 12 bytes the last field
    // goes in first: the float ends at offset 8, Id at 4, and the type byte at 0 after three
    // padding bytes.
    builder.Prep(4, 12);
    builder.PutFloat(BeltDistanceAtStart);
    builder.PutUint(Id);
    builder.Pad(3);
    builder.PutByte((byte)ContentType);
    return new Offset<ConveyorContentItem>(builder.Offset);
  }
}


}
