/*
 * Carries a station id, a data type id and an amount as one FlatBuffers table, read in place from
 * a ByteBuffer and built through a FlatBufferBuilder. The getters and the Add methods are linked
 * only by slot number: slot n sits at vtable offset 4 + 2n. For example, AddDataTypeID writes slot
 * 1, which DataTypeID reads at offset 6.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct StartResearchMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static StartResearchMessage GetRootAsStartResearchMessage(ByteBuffer _bb) { return GetRootAsStartResearchMessage(_bb, new StartResearchMessage()); }
  /// <summary>
  /// The four bytes at Position hold the root table's offset relative to Position, and adding
  /// Position turns that into an absolute index. Example: if Position is 8 and the int there is 12,
  /// the table starts at byte 20.
  /// </summary>
  public static StartResearchMessage GetRootAsStartResearchMessage(ByteBuffer _bb, StartResearchMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public StartResearchMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public uint StationID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  public ushort DataTypeID { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }
  public byte Amount { get { int o = __p.__offset(8); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }

  public static Offset<StartResearchMessage> CreateStartResearchMessage(FlatBufferBuilder builder,
      uint stationID = 0,
      ushort dataTypeID = 0,
      byte amount = 0) {
    builder.StartObject(3);
    // Fields are added widest first (4, 2, then 1 byte), so the builder needs little alignment
    // padding. Any argument equal to its default 0 is left out of the buffer and reads back as 0.
    StartResearchMessage.AddStationID(builder, stationID);
    StartResearchMessage.AddDataTypeID(builder, dataTypeID);
    StartResearchMessage.AddAmount(builder, amount);
    return StartResearchMessage.EndStartResearchMessage(builder);
  }

  public static void StartStartResearchMessage(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddStationID(FlatBufferBuilder builder, uint stationID) { builder.AddUint(0, stationID, 0); }
  public static void AddDataTypeID(FlatBufferBuilder builder, ushort dataTypeID) { builder.AddUshort(1, dataTypeID, 0); }
  public static void AddAmount(FlatBufferBuilder builder, byte amount) { builder.AddByte(2, amount, 0); }
  public static Offset<StartResearchMessage> EndStartResearchMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<StartResearchMessage>(o);
  }
}


}
