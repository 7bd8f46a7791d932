/*
 * Encodes one logistics action for an AI entity: which entity, which slot and waypoint, what kind
 * of item action and how many. A reader maps a view onto a received buffer and pulls each field on
 * demand. A writer calls Create, or Start, the five Add calls and End, all within one open builder
 * object.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct SetAILogisticsActionMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static SetAILogisticsActionMessage GetRootAsSetAILogisticsActionMessage(ByteBuffer _bb) { return GetRootAsSetAILogisticsActionMessage(_bb, new SetAILogisticsActionMessage()); }
  /// <summary>
  /// Adds the root offset stored at Position to Position itself, so the view also works for a
  /// buffer that does not start at byte 0.
  /// </summary>
  public static SetAILogisticsActionMessage GetRootAsSetAILogisticsActionMessage(ByteBuffer _bb, SetAILogisticsActionMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public SetAILogisticsActionMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public uint AIEntityID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  /// <summary>
  /// Slot and waypoint indexes are single bytes, so each ranges from 0 to 255.
  /// </summary>
  public byte SlotIndex { get { int o = __p.__offset(6); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }
  public byte WaypointIndex { get { int o = __p.__offset(8); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }
  /// <summary>
  /// The stored byte is cast straight to AILogisticsWaypointItemActionType. A missing field yields
  /// None, the same value Create uses as its default.
  /// </summary>
  public AILogisticsWaypointItemActionType ActionType { get { int o = __p.__offset(10); return o != 0 ? (AILogisticsWaypointItemActionType)__p.bb.Get(o + __p.bb_pos) : AILogisticsWaypointItemActionType.None; } }
  /// <summary>
  /// Amount is 16 bits, which limits it to 0 through 65535.
  /// </summary>
  public ushort Amount { get { int o = __p.__offset(12); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }

  public static Offset<SetAILogisticsActionMessage> CreateSetAILogisticsActionMessage(FlatBufferBuilder builder,
      uint aIEntityID = 0,
      byte slotIndex = 0,
      byte waypointIndex = 0,
      AILogisticsWaypointItemActionType actionType = AILogisticsWaypointItemActionType.None,
      ushort amount = 0) {
    builder.StartObject(5);
    // Fields go in largest first (the uint, then the ushort, then the three bytes), which keeps
    // alignment padding small. Each field's identity is fixed by the slot number passed to its Add
    // call, not by this order.
    SetAILogisticsActionMessage.AddAIEntityID(builder, aIEntityID);
    SetAILogisticsActionMessage.AddAmount(builder, amount);
    SetAILogisticsActionMessage.AddActionType(builder, actionType);
    SetAILogisticsActionMessage.AddWaypointIndex(builder, waypointIndex);
    SetAILogisticsActionMessage.AddSlotIndex(builder, slotIndex);
    return SetAILogisticsActionMessage.EndSetAILogisticsActionMessage(builder);
  }

  public static void StartSetAILogisticsActionMessage(FlatBufferBuilder builder) { builder.StartObject(5); }
  public static void AddAIEntityID(FlatBufferBuilder builder, uint aIEntityID) { builder.AddUint(0, aIEntityID, 0); }
  public static void AddSlotIndex(FlatBufferBuilder builder, byte slotIndex) { builder.AddByte(1, slotIndex, 0); }
  public static void AddWaypointIndex(FlatBufferBuilder builder, byte waypointIndex) { builder.AddByte(2, waypointIndex, 0); }
  public static void AddActionType(FlatBufferBuilder builder, AILogisticsWaypointItemActionType actionType) { builder.AddByte(3, (byte)actionType, 0); }
  public static void AddAmount(FlatBufferBuilder builder, ushort amount) { builder.AddUshort(4, amount, 0); }
  public static Offset<SetAILogisticsActionMessage> EndSetAILogisticsActionMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<SetAILogisticsActionMessage>(o);
  }
}


}
