/*
 * Describes one logistics slot as a table with an inline reservation struct, vectors of output and
 * input connection structs, and two availability flags. There is no one-call creator. Writers
 * build both vectors first, call StartLogisticsSlot, add the fields, write the reservation struct
 * immediately before AddReservation, and finish with EndLogisticsSlot.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct LogisticsSlot : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static LogisticsSlot GetRootAsLogisticsSlot(ByteBuffer _bb) { return GetRootAsLogisticsSlot(_bb, new LogisticsSlot()); }
  public static LogisticsSlot GetRootAsLogisticsSlot(ByteBuffer _bb, LogisticsSlot obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public LogisticsSlot __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// The reservation struct is stored inside this table, so its position is the field offset plus
  /// the table start, with no indirection.
  /// </summary>
  public LogisticsReservation? Reservation { get { int o = __p.__offset(4); return o != 0 ? (LogisticsReservation?)(new LogisticsReservation()).__assign(o + __p.bb_pos, __p.bb) : null; } }
  /// <summary>
  /// Output connection elements are 12 bytes apart and input connection elements 8 bytes apart, the
  /// sizes used by the matching Start vector methods. Indexes are not checked.
  /// </summary>
  public OutputConnectionEntity? OutputConnections(int j) { int o = __p.__offset(6); return o != 0 ? (OutputConnectionEntity?)(new OutputConnectionEntity()).__assign(__p.__vector(o) + j * 12, __p.bb) : null; }
  public int OutputConnectionsLength { get { int o = __p.__offset(6); return o != 0 ? __p.__vector_len(o) : 0; } }
  public ConnectionEntity? InputConnections(int j) { int o = __p.__offset(8); return o != 0 ? (ConnectionEntity?)(new ConnectionEntity()).__assign(__p.__vector(o) + j * 8, __p.bb) : null; }
  public int InputConnectionsLength { get { int o = __p.__offset(8); return o != 0 ? __p.__vector_len(o) : 0; } }
  /// <summary>
  /// Each flag is stored as one byte, and any nonzero value reads as true; an absent flag reads as
  /// false.
  /// </summary>
  public bool OutputConnectionAvailable { get { int o = __p.__offset(10); return o != 0 ? 0!=__p.bb.Get(o + __p.bb_pos) : false; } }
  public bool InputConnectionAvailable { get { int o = __p.__offset(12); return o != 0 ? 0!=__p.bb.Get(o + __p.bb_pos) : false; } }

  public static void StartLogisticsSlot(FlatBufferBuilder builder) { builder.StartObject(5); }
  /// <summary>
  /// AddStruct only accepts the struct that was written last, at the builder's current offset, so
  /// nothing may be written between the reservation struct and this call.
  /// </summary>
  public static void AddReservation(FlatBufferBuilder builder, Offset<LogisticsReservation> reservationOffset) { builder.AddStruct(0, reservationOffset.Value, 0); }
  public static void AddOutputConnections(FlatBufferBuilder builder, VectorOffset outputConnectionsOffset) { builder.AddOffset(1, outputConnectionsOffset.Value, 0); }
  public static void StartOutputConnectionsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(12, numElems, 4); }
  public static void AddInputConnections(FlatBufferBuilder builder, VectorOffset inputConnectionsOffset) { builder.AddOffset(2, inputConnectionsOffset.Value, 0); }
  public static void StartInputConnectionsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(8, numElems, 4); }
  public static void AddOutputConnectionAvailable(FlatBufferBuilder builder, bool outputConnectionAvailable) { builder.AddBool(3, outputConnectionAvailable, false); }
  public static void AddInputConnectionAvailable(FlatBufferBuilder builder, bool inputConnectionAvailable) { builder.AddBool(4, inputConnectionAvailable, false); }
  public static Offset<LogisticsSlot> EndLogisticsSlot(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<LogisticsSlot>(o);
  }
}


}
