/*
 * Defines a fixed 12-byte FlatBuffers struct describing one production task: a type byte, a 32-bit
 * ID and a 16-bit quantity. It is stored inline, for example in the task vector of
 * AIProductionState.
 */
using FlatBuffers;

namespace engineflats
{
using global::System;
using global::FlatBuffers;

public struct AIProductionTask : IFlatbufferObject
{
  private Struct __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public AIProductionTask __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public AIProductionTaskType TaskType { get { return (AIProductionTaskType)__p.bb.Get(__p.bb_pos + 0); } }
  public uint ID { get { return __p.bb.GetUint(__p.bb_pos + 4); } }
  public ushort Quantity { get { return __p.bb.GetUshort(__p.bb_pos + 8); } }

  public static Offset<AIProductionTask> CreateAIProductionTask(FlatBufferBuilder builder, AIProductionTaskType TaskType, uint ID, ushort Quantity) {
    // The layout is reserved backward with 4-byte alignment. Two pad bytes sit at offsets 10–11,
    // Quantity at 8, ID at 4, three pad bytes at 1–3, and TaskType at 0, giving a 12-byte total.
    builder.Prep(4, 12);
    builder.Pad(2);
    builder.PutUshort(Quantity);
    builder.PutUint(ID);
    builder.Pad(3);
    builder.PutByte((byte)TaskType);
    return new Offset<AIProductionTask>(builder.Offset);
  }
};


}  // namespace engineflats
