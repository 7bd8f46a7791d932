/*
 * Carries a transfer request as a FlatBuffers table with a 32-bit inventory entity ID, a 16-bit
 * slot and a 16-bit amount. A message is built with CreateHandSlotTransferMessage or the Start,
 * Add and End calls, then read back through GetRootAsHandSlotTransferMessage. Each missing field
 * reads as 0.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct HandSlotTransferMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static HandSlotTransferMessage GetRootAsHandSlotTransferMessage(ByteBuffer _bb) { return GetRootAsHandSlotTransferMessage(_bb, new HandSlotTransferMessage()); }
  public static HandSlotTransferMessage GetRootAsHandSlotTransferMessage(ByteBuffer _bb, HandSlotTransferMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public HandSlotTransferMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public uint InventoryEntity { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  public ushort Slot { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }
  /// <summary>
  /// An Amount of 0 is both the default and what an omitted field returns, so a zero amount takes
  /// no space unless the builder forces defaults.
  /// </summary>
  public ushort Amount { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }

  public static Offset<HandSlotTransferMessage> CreateHandSlotTransferMessage(FlatBufferBuilder builder,
      uint inventoryEntity = 0,
      ushort slot = 0,
      ushort amount = 0) {
    builder.StartObject(3);
    // The uint is added before the two ushorts so the widest field goes first. Each field's slot
    // is fixed by its index argument, so the order of the Add calls does not change how fields are
    // read.
    HandSlotTransferMessage.AddInventoryEntity(builder, inventoryEntity);
    HandSlotTransferMessage.AddAmount(builder, amount);
    HandSlotTransferMessage.AddSlot(builder, slot);
    return HandSlotTransferMessage.EndHandSlotTransferMessage(builder);
  }

  public static void StartHandSlotTransferMessage(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddInventoryEntity(FlatBufferBuilder builder, uint inventoryEntity) { builder.AddUint(0, inventoryEntity, 0); }
  public static void AddSlot(FlatBufferBuilder builder, ushort slot) { builder.AddUshort(1, slot, 0); }
  public static void AddAmount(FlatBufferBuilder builder, ushort amount) { builder.AddUshort(2, amount, 0); }
  public static Offset<HandSlotTransferMessage> EndHandSlotTransferMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<HandSlotTransferMessage>(o);
  }
}


}
