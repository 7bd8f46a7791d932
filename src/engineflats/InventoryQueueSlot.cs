/*
 * Reads and writes one fixed-size queue entry stored inline in a buffer with no vtable, so every
 * field is always present and is read at a fixed offset from the entry's start.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

/// <summary>
/// Element of InventoryQueueState.QueueSlots. 12-byte struct aligned to 4: MovementDirection at 0,
/// 3 padding bytes, MovementDuration at 4, MovementStartTime at 8.
/// </summary>
public struct InventoryQueueSlot : IFlatbufferObject
{
  private Struct __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public InventoryQueueSlot __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public InventoryQueueFrontBack MovementDirection { get { return (InventoryQueueFrontBack)__p.bb.Get(__p.bb_pos + 0); } }
  public float MovementDuration { get { return __p.bb.GetFloat(__p.bb_pos + 4); } }
  public float MovementStartTime { get { return __p.bb.GetFloat(__p.bb_pos + 8); } }

  public static Offset<InventoryQueueSlot> CreateInventoryQueueSlot(FlatBufferBuilder builder, InventoryQueueFrontBack MovementDirection, float MovementDuration, float MovementStartTime) {
    // The builder fills the buffer from its end toward its start, so the fields are put in
    // reverse: the start time lands at byte 8, the duration at byte 4, and the direction byte at
    // byte 0 after three pad bytes.
    builder.Prep(4, 12);
    builder.PutFloat(MovementStartTime);
    builder.PutFloat(MovementDuration);
    builder.Pad(3);
    builder.PutByte((byte)MovementDirection);
    return new Offset<InventoryQueueSlot>(builder.Offset);
  }
}


}
