/*
 * Carries a request naming an AI entity, an item id, a logistics item type and a slot index as a
 * four-field FlatBuffers table. The receiver wraps the buffer with
 * GetRootAsAddAILogisticsItemSlotMessage and reads each field lazily, getting 0 or None when a
 * field is absent. The sender fills the table with CreateAddAILogisticsItemSlotMessage, or with
 * the Start, Add and End methods called in that order on one builder.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct AddAILogisticsItemSlotMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static AddAILogisticsItemSlotMessage GetRootAsAddAILogisticsItemSlotMessage(ByteBuffer _bb) { return GetRootAsAddAILogisticsItemSlotMessage(_bb, new AddAILogisticsItemSlotMessage()); }
  public static AddAILogisticsItemSlotMessage GetRootAsAddAILogisticsItemSlotMessage(ByteBuffer _bb, AddAILogisticsItemSlotMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public AddAILogisticsItemSlotMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public uint AIEntityID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  public uint ItemId { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  /// <summary>
  /// Type occupies slot 2 at vtable offset 8 and is one byte cast to AILogisticsItemType.
  /// </summary>
  public AILogisticsItemType Type { get { int o = __p.__offset(8); return o != 0 ? (AILogisticsItemType)__p.bb.Get(o + __p.bb_pos) : AILogisticsItemType.None; } }
  public byte SlotIndex { get { int o = __p.__offset(10); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }

  public static Offset<AddAILogisticsItemSlotMessage> CreateAddAILogisticsItemSlotMessage(FlatBufferBuilder builder,
      uint aIEntityID = 0,
      uint itemId = 0,
      AILogisticsItemType type = AILogisticsItemType.None,
      byte slotIndex = 0) {
    builder.StartObject(4);
    // Both uint fields are written before the two single-byte fields, so the wider values are
    // placed first and padding stays small.
    AddAILogisticsItemSlotMessage.AddItemId(builder, itemId);
    AddAILogisticsItemSlotMessage.AddAIEntityID(builder, aIEntityID);
    AddAILogisticsItemSlotMessage.AddSlotIndex(builder, slotIndex);
    AddAILogisticsItemSlotMessage.AddType(builder, type);
    return AddAILogisticsItemSlotMessage.EndAddAILogisticsItemSlotMessage(builder);
  }

  public static void StartAddAILogisticsItemSlotMessage(FlatBufferBuilder builder) { builder.StartObject(4); }
  public static void AddAIEntityID(FlatBufferBuilder builder, uint aIEntityID) { builder.AddUint(0, aIEntityID, 0); }
  public static void AddItemId(FlatBufferBuilder builder, uint itemId) { builder.AddUint(1, itemId, 0); }
  public static void AddType(FlatBufferBuilder builder, AILogisticsItemType type) { builder.AddByte(2, (byte)type, 0); }
  /// <summary>
  /// SlotIndex is a byte, so indices above 255 cannot be stored; a value of 0 is skipped and reads
  /// back as 0.
  /// </summary>
  public static void AddSlotIndex(FlatBufferBuilder builder, byte slotIndex) { builder.AddByte(3, slotIndex, 0); }
  public static Offset<AddAILogisticsItemSlotMessage> EndAddAILogisticsItemSlotMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<AddAILogisticsItemSlotMessage>(o);
  }
}


}
