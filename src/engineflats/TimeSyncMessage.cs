/*
 * Carries a float time and a byte time scale in a FlatBuffers table, decoded lazily from a
 * received buffer or encoded with a builder. Writers call CreateTimeSyncMessage, or the Start,
 * Add, End methods in that order, on a builder with no table in progress.
 */
namespace engineflats
{

using global::System;
using global::System.Collections.Generic;
using global::FlatBuffers;

public struct TimeSyncMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static TimeSyncMessage GetRootAsTimeSyncMessage(ByteBuffer _bb) { return GetRootAsTimeSyncMessage(_bb, new TimeSyncMessage()); }
  public static TimeSyncMessage GetRootAsTimeSyncMessage(ByteBuffer _bb, TimeSyncMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public TimeSyncMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public float CurrentTime { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  /// <summary>
  /// Slot 1 sits at vtable offset 6. An unwritten scale reads as 0, the same as an explicit 0.
  /// </summary>
  public byte Timescale { get { int o = __p.__offset(6); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }

  public static Offset<TimeSyncMessage> CreateTimeSyncMessage(FlatBufferBuilder builder,
      float currentTime = 0.0f,
      byte timescale = 0) {
    builder.StartObject(2);
    // The four-byte float is added before the one-byte scale so that larger fields go first and
    // padding stays low. Changing this order changes the byte layout, not what readers see.
    TimeSyncMessage.AddCurrentTime(builder, currentTime);
    TimeSyncMessage.AddTimescale(builder, timescale);
    return TimeSyncMessage.EndTimeSyncMessage(builder);
  }

  public static void StartTimeSyncMessage(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddCurrentTime(FlatBufferBuilder builder, float currentTime) { builder.AddFloat(0, currentTime, 0.0); }
  public static void AddTimescale(FlatBufferBuilder builder, byte timescale) { builder.AddByte(1, timescale, 0); }
  public static Offset<TimeSyncMessage> EndTimeSyncMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<TimeSyncMessage>(o);
  }
};


}
