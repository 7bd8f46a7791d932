/*
 * Reads and writes a fixed inline rule record that embeds a LogisticsItem struct at byte 4.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

/// <summary>
/// Fixed 12-byte inline struct: the rule type in byte 0, three padding bytes, then a LogisticsItem
/// in bytes 4 to 11.
/// </summary>
public struct LogisticsRule : IFlatbufferObject
{
  private Struct __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public LogisticsRule __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public LogisticsRuleType Type { get { return (LogisticsRuleType)__p.bb.Get(__p.bb_pos + 0); } }
  public LogisticsItem Item { get { return (new LogisticsItem()).__assign(__p.bb_pos + 4, __p.bb); } }

  public static Offset<LogisticsRule> CreateLogisticsRule(FlatBufferBuilder builder, LogisticsRuleType Type, LogisticsItemType item_ItemType, uint item_Id) {
    // The outer Prep aligns the 12-byte rule and the inner Prep aligns the 8-byte item. Written
    // backward, item_Id lands at bytes 8 to 11, item_ItemType at byte 4 after three pad bytes, and
    // Type at byte 0.
    builder.Prep(4, 12);
    builder.Prep(4, 8);
    builder.PutUint(item_Id);
    builder.Pad(3);
    builder.PutByte((byte)item_ItemType);
    builder.Pad(3);
    builder.PutByte((byte)Type);
    return new Offset<LogisticsRule>(builder.Offset);
  }
}


}
