/*
 * Reads and writes a FlatBuffers table that names a crafting object by a uint ID and a ushort
 * QueueIndex inside it. CreateCancelCraftingQueueMessage opens a two-slot table, adds both fields
 * and closes it. The Start, Add and End methods let a caller do the same steps one at a time. Both
 * getters return 0 for a missing field.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct CancelCraftingQueueMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static CancelCraftingQueueMessage GetRootAsCancelCraftingQueueMessage(ByteBuffer _bb) { return GetRootAsCancelCraftingQueueMessage(_bb, new CancelCraftingQueueMessage()); }
  public static CancelCraftingQueueMessage GetRootAsCancelCraftingQueueMessage(ByteBuffer _bb, CancelCraftingQueueMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public CancelCraftingQueueMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public uint CraftingObjectID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  /// <summary>
  /// Vtable offset 6 is slot 1. Index 0 is indistinguishable from an absent field, because the
  /// builder omits values equal to the default 0.
  /// </summary>
  public ushort QueueIndex { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }

  /// <summary>
  /// Fields can be added in any order between StartObject and End, because each value goes into its
  /// own slot; here the uint is added first and the ushort second.
  /// </summary>
  public static Offset<CancelCraftingQueueMessage> CreateCancelCraftingQueueMessage(FlatBufferBuilder builder,
      uint craftingObjectID = 0,
      ushort queueIndex = 0) {
    builder.StartObject(2);
    CancelCraftingQueueMessage.AddCraftingObjectID(builder, craftingObjectID);
    CancelCraftingQueueMessage.AddQueueIndex(builder, queueIndex);
    return CancelCraftingQueueMessage.EndCancelCraftingQueueMessage(builder);
  }

  /// <summary>
  /// Two slots are reserved, so slot indices 0 and 1 are the only valid ones for this table.
  /// </summary>
  public static void StartCancelCraftingQueueMessage(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddCraftingObjectID(FlatBufferBuilder builder, uint craftingObjectID) { builder.AddUint(0, craftingObjectID, 0); }
  public static void AddQueueIndex(FlatBufferBuilder builder, ushort queueIndex) { builder.AddUshort(1, queueIndex, 0); }
  public static Offset<CancelCraftingQueueMessage> EndCancelCraftingQueueMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<CancelCraftingQueueMessage>(o);
  }
}


}
