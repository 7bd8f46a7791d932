/*
 * Describes one purchase setting of an AI entity: the setting slot, a material id, a quantity and
 * a threshold. Reading goes through getters that look each field up in the vtable. Writing happens
 * in one builder object opened by StartObject(5) and closed by EndObject.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct SetAIPurchaseSettingMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static SetAIPurchaseSettingMessage GetRootAsSetAIPurchaseSettingMessage(ByteBuffer _bb) { return GetRootAsSetAIPurchaseSettingMessage(_bb, new SetAIPurchaseSettingMessage()); }
  public static SetAIPurchaseSettingMessage GetRootAsSetAIPurchaseSettingMessage(ByteBuffer _bb, SetAIPurchaseSettingMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public SetAIPurchaseSettingMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Each getter asks __offset for its vtable entry (4, 6, 8, 10 and 12 for fields 0 to 4) and
  /// falls back to 0 when the entry is empty.
  /// </summary>
  public uint AIEntityID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  /// <summary>
  /// A one-byte index, so settings are numbered 0 to 255.
  /// </summary>
  public byte SettingIndex { get { int o = __p.__offset(6); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }
  /// <summary>
  /// MaterialID, Quantity and Threshold are each 16-bit, ranging from 0 through 65535.
  /// </summary>
  public ushort MaterialID { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }
  public ushort Quantity { get { int o = __p.__offset(10); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }
  public ushort Threshold { get { int o = __p.__offset(12); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }

  public static Offset<SetAIPurchaseSettingMessage> CreateSetAIPurchaseSettingMessage(FlatBufferBuilder builder,
      uint aIEntityID = 0,
      byte settingIndex = 0,
      ushort materialID = 0,
      ushort quantity = 0,
      ushort threshold = 0) {
    builder.StartObject(5);
    // The four-byte id is written first, the two-byte fields next and the one-byte index last, so
    // each value lands aligned with little padding.
    SetAIPurchaseSettingMessage.AddAIEntityID(builder, aIEntityID);
    SetAIPurchaseSettingMessage.AddThreshold(builder, threshold);
    SetAIPurchaseSettingMessage.AddQuantity(builder, quantity);
    SetAIPurchaseSettingMessage.AddMaterialID(builder, materialID);
    SetAIPurchaseSettingMessage.AddSettingIndex(builder, settingIndex);
    return SetAIPurchaseSettingMessage.EndSetAIPurchaseSettingMessage(builder);
  }

  public static void StartSetAIPurchaseSettingMessage(FlatBufferBuilder builder) { builder.StartObject(5); }
  public static void AddAIEntityID(FlatBufferBuilder builder, uint aIEntityID) { builder.AddUint(0, aIEntityID, 0); }
  public static void AddSettingIndex(FlatBufferBuilder builder, byte settingIndex) { builder.AddByte(1, settingIndex, 0); }
  public static void AddMaterialID(FlatBufferBuilder builder, ushort materialID) { builder.AddUshort(2, materialID, 0); }
  public static void AddQuantity(FlatBufferBuilder builder, ushort quantity) { builder.AddUshort(3, quantity, 0); }
  /// <summary>
  /// As with every Add here, passing the default 0 writes nothing, and the reader returns 0 for the
  /// missing field.
  /// </summary>
  public static void AddThreshold(FlatBufferBuilder builder, ushort threshold) { builder.AddUshort(4, threshold, 0); }
  public static Offset<SetAIPurchaseSettingMessage> EndSetAIPurchaseSettingMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<SetAIPurchaseSettingMessage>(o);
  }
}


}
