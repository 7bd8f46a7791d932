/*
 * Holds a station id, a module id and an amount in one FlatBuffers table. Nothing is copied out
 * when reading: each property finds its field in the shared ByteBuffer at call time, so it returns
 * whatever the buffer holds at that moment.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct StartSamplingMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static StartSamplingMessage GetRootAsStartSamplingMessage(ByteBuffer _bb) { return GetRootAsStartSamplingMessage(_bb, new StartSamplingMessage()); }
  /// <summary>
  /// obj is a struct passed by value, so __assign changes a copy. The returned value, not the
  /// caller's obj, is the one that points at the table.
  /// </summary>
  public static StartSamplingMessage GetRootAsStartSamplingMessage(ByteBuffer _bb, StartSamplingMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public StartSamplingMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public uint StationID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  public ushort ModuleID { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }
  public byte Amount { get { int o = __p.__offset(8); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }

  public static Offset<StartSamplingMessage> CreateStartSamplingMessage(FlatBufferBuilder builder,
      uint stationID = 0,
      ushort moduleID = 0,
      byte amount = 0) {
    builder.StartObject(3);
    StartSamplingMessage.AddStationID(builder, stationID);
    StartSamplingMessage.AddModuleID(builder, moduleID);
    StartSamplingMessage.AddAmount(builder, amount);
    return StartSamplingMessage.EndStartSamplingMessage(builder);
  }

  /// <summary>
  /// After Start, the Add calls and then End must run on the same builder before any other table,
  /// string or vector is started, because the builder does not allow nested construction.
  /// </summary>
  public static void StartStartSamplingMessage(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddStationID(FlatBufferBuilder builder, uint stationID) { builder.AddUint(0, stationID, 0); }
  public static void AddModuleID(FlatBufferBuilder builder, ushort moduleID) { builder.AddUshort(1, moduleID, 0); }
  public static void AddAmount(FlatBufferBuilder builder, byte amount) { builder.AddByte(2, amount, 0); }
  public static Offset<StartSamplingMessage> EndStartSamplingMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<StartSamplingMessage>(o);
  }
}


}
