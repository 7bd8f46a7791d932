/*
 * Defines a fixed-size 4-byte FlatBuffers struct that pairs an action type with an amount. The
 * getters read the fields directly from the buffer at fixed offsets, and the static create method
 * writes them inline into a builder.
 */
using FlatBuffers;

namespace engineflats
{
using global::System;
using global::FlatBuffers;

public struct AILogisticsWaypointItemAction : IFlatbufferObject
{
  private Struct __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public AILogisticsWaypointItemAction __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public AILogisticsWaypointItemActionType ActionType { get { return (AILogisticsWaypointItemActionType)__p.bb.Get(__p.bb_pos + 0); } }
  public ushort Amount { get { return __p.bb.GetUshort(__p.bb_pos + 2); } }

  public static Offset<AILogisticsWaypointItemAction> CreateAILogisticsWaypointItemAction(FlatBufferBuilder builder, AILogisticsWaypointItemActionType ActionType, ushort Amount) {
    // The builder writes from the end of the buffer backward, so the fields go in reverse. It
    // first reserves 4 bytes aligned to 2. Amount then lands at offsets 2–3, a pad byte at offset
    // 1, and ActionType at offset 0, which matches the getters above.
    builder.Prep(2, 4);
    builder.PutUshort(Amount);
    builder.Pad(1);
    builder.PutByte((byte)ActionType);
    return new Offset<AILogisticsWaypointItemAction>(builder.Offset);
  }
};


}  // namespace engineflats
