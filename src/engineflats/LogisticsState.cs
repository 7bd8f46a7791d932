namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct LogisticsState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static LogisticsState GetRootAsLogisticsState(ByteBuffer _bb) { return GetRootAsLogisticsState(_bb, new LogisticsState()); }
  public static LogisticsState GetRootAsLogisticsState(ByteBuffer _bb, LogisticsState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public LogisticsState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// One entry per inventory stack: the reservation slot index that the stack is restricted to.
  /// </summary>
  public int InventoryRestrictions(int j) { int o = __p.__offset(4); return o != 0 ? __p.bb.GetInt(__p.__vector(o) + j * 4) : 0; }
  public int InventoryRestrictionsLength { get { int o = __p.__offset(4); return o != 0 ? __p.__vector_len(o) : 0; } }
#if ENABLE_SPAN_T
  public Span<int> GetInventoryRestrictionsBytes() { int o = __p.__offset(4); return o != 0 ? __p.__vector_as_span<int>(o, 4) : new Span<int>(); }
#else
  public ArraySegment<byte>? GetInventoryRestrictionsBytes() { return __p.__vector_as_arraysegment(4); }
#endif
  public int[] GetInventoryRestrictionsArray() { return __p.__vector_as_array<int>(4); }
  public LogisticsSlot? Slots(int j) { int o = __p.__offset(6); return o != 0 ? (LogisticsSlot?)(new LogisticsSlot()).__assign(__p.__indirect(__p.__vector(o) + j * 4), __p.bb) : null; }
  public int SlotsLength { get { int o = __p.__offset(6); return o != 0 ? __p.__vector_len(o) : 0; } }
  public bool ReservationAvailable { get { int o = __p.__offset(8); return o != 0 ? 0!=__p.bb.Get(o + __p.bb_pos) : false; } }
  public ReservationComponentFlags ReservationComponentFlags { get { int o = __p.__offset(10); return o != 0 ? (ReservationComponentFlags)__p.bb.Get(o + __p.bb_pos) : ReservationComponentFlags.None; } }

  public static Offset<LogisticsState> CreateLogisticsState(FlatBufferBuilder builder,
      VectorOffset inventoryRestrictionsOffset = default(VectorOffset),
      VectorOffset slotsOffset = default(VectorOffset),
      bool reservationAvailable = false,
      ReservationComponentFlags reservationComponentFlags = ReservationComponentFlags.None) {
    builder.StartObject(4);
    LogisticsState.AddSlots(builder, slotsOffset);
    LogisticsState.AddInventoryRestrictions(builder, inventoryRestrictionsOffset);
    LogisticsState.AddReservationComponentFlags(builder, reservationComponentFlags);
    LogisticsState.AddReservationAvailable(builder, reservationAvailable);
    return LogisticsState.EndLogisticsState(builder);
  }

  public static void StartLogisticsState(FlatBufferBuilder builder) { builder.StartObject(4); }
  public static void AddInventoryRestrictions(FlatBufferBuilder builder, VectorOffset inventoryRestrictionsOffset) { builder.AddOffset(0, inventoryRestrictionsOffset.Value, 0); }
  public static VectorOffset CreateInventoryRestrictionsVector(FlatBufferBuilder builder, int[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddInt(data[i]); return builder.EndVector(); }
  public static void StartInventoryRestrictionsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static void AddSlots(FlatBufferBuilder builder, VectorOffset slotsOffset) { builder.AddOffset(1, slotsOffset.Value, 0); }
  public static VectorOffset CreateSlotsVector(FlatBufferBuilder builder, Offset<LogisticsSlot>[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
  public static void StartSlotsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static void AddReservationAvailable(FlatBufferBuilder builder, bool reservationAvailable) { builder.AddBool(2, reservationAvailable, false); }
  public static void AddReservationComponentFlags(FlatBufferBuilder builder, ReservationComponentFlags reservationComponentFlags) { builder.AddByte(3, (byte)reservationComponentFlags, 0); }
  public static Offset<LogisticsState> EndLogisticsState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<LogisticsState>(o);
  }
}


}
