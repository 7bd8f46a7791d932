/*
 * Describes one logistics rule of an inventory: the rule slot, the rule type, and the item it
 * targets together with that item's kind. Readers pull fields lazily from a view over the buffer.
 * Writers use Create, or Start, five Add calls and End, all within one open builder object.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct SetLogisticsRuleMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static SetLogisticsRuleMessage GetRootAsSetLogisticsRuleMessage(ByteBuffer _bb) { return GetRootAsSetLogisticsRuleMessage(_bb, new SetLogisticsRuleMessage()); }
  public static SetLogisticsRuleMessage GetRootAsSetLogisticsRuleMessage(ByteBuffer _bb, SetLogisticsRuleMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public SetLogisticsRuleMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Field 0 sits at vtable offset 4. An absent field reads as inventory 0.
  /// </summary>
  public uint InventoryID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  public byte RuleIndex { get { int o = __p.__offset(6); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }
  /// <summary>
  /// A missing byte reads as LogisticsRuleType.Request. AddType skips the write only when the cast
  /// value is 0.
  /// </summary>
  public LogisticsRuleType Type { get { int o = __p.__offset(8); return o != 0 ? (LogisticsRuleType)__p.bb.Get(o + __p.bb_pos) : LogisticsRuleType.Request; } }
  public uint ItemID { get { int o = __p.__offset(10); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  /// <summary>
  /// A missing item type likewise reads as LogisticsItemType.Material, which is also Create's
  /// default.
  /// </summary>
  public LogisticsItemType ItemType { get { int o = __p.__offset(12); return o != 0 ? (LogisticsItemType)__p.bb.Get(o + __p.bb_pos) : LogisticsItemType.Material; } }

  public static Offset<SetLogisticsRuleMessage> CreateSetLogisticsRuleMessage(FlatBufferBuilder builder,
      uint inventoryID = 0,
      byte ruleIndex = 0,
      LogisticsRuleType type = LogisticsRuleType.Request,
      uint itemID = 0,
      LogisticsItemType itemType = LogisticsItemType.Material) {
    builder.StartObject(5);
    // The two uint fields are added before the three byte fields, so the four-byte values stay
    // aligned with little padding.
    SetLogisticsRuleMessage.AddItemID(builder, itemID);
    SetLogisticsRuleMessage.AddInventoryID(builder, inventoryID);
    SetLogisticsRuleMessage.AddItemType(builder, itemType);
    SetLogisticsRuleMessage.AddType(builder, type);
    SetLogisticsRuleMessage.AddRuleIndex(builder, ruleIndex);
    return SetLogisticsRuleMessage.EndSetLogisticsRuleMessage(builder);
  }

  public static void StartSetLogisticsRuleMessage(FlatBufferBuilder builder) { builder.StartObject(5); }
  public static void AddInventoryID(FlatBufferBuilder builder, uint inventoryID) { builder.AddUint(0, inventoryID, 0); }
  /// <summary>
  /// The rule index is one byte, so rules are numbered 0 to 255.
  /// </summary>
  public static void AddRuleIndex(FlatBufferBuilder builder, byte ruleIndex) { builder.AddByte(1, ruleIndex, 0); }
  public static void AddType(FlatBufferBuilder builder, LogisticsRuleType type) { builder.AddByte(2, (byte)type, 0); }
  public static void AddItemID(FlatBufferBuilder builder, uint itemID) { builder.AddUint(3, itemID, 0); }
  public static void AddItemType(FlatBufferBuilder builder, LogisticsItemType itemType) { builder.AddByte(4, (byte)itemType, 0); }
  public static Offset<SetLogisticsRuleMessage> EndSetLogisticsRuleMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<SetLogisticsRuleMessage>(o);
  }
}


}
