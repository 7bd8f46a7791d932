/*
 * Describes a pair of ConnectionEntity endpoints as a two-slot FlatBuffers table, with From in
 * slot 0 and To in slot 1. Reading goes through GetRoot or __assign and then the two accessors.
 * Writing goes Start, AddFrom, AddTo, then End.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct BreakLogisticsConnectionRequest : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static BreakLogisticsConnectionRequest GetRootAsBreakLogisticsConnectionRequest(ByteBuffer _bb) { return GetRootAsBreakLogisticsConnectionRequest(_bb, new BreakLogisticsConnectionRequest()); }
  public static BreakLogisticsConnectionRequest GetRootAsBreakLogisticsConnectionRequest(ByteBuffer _bb, BreakLogisticsConnectionRequest obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public BreakLogisticsConnectionRequest __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Slot 0 sits at vtable offset 4 and slot 1 at 6, which is 4 plus 2 per slot. A zero lookup
  /// means the endpoint was never written, and the accessor yields null.
  /// </summary>
  public ConnectionEntity? From { get { int o = __p.__offset(4); return o != 0 ? (ConnectionEntity?)(new ConnectionEntity()).__assign(o + __p.bb_pos, __p.bb) : null; } }
  public ConnectionEntity? To { get { int o = __p.__offset(6); return o != 0 ? (ConnectionEntity?)(new ConnectionEntity()).__assign(o + __p.bb_pos, __p.bb) : null; } }

  public static void StartBreakLogisticsConnectionRequest(FlatBufferBuilder builder) { builder.StartObject(2); }
  /// <summary>
  /// Each struct lives inline, so build From just before AddFrom and To just before AddTo, not both
  /// up front.
  /// </summary>
  public static void AddFrom(FlatBufferBuilder builder, Offset<ConnectionEntity> fromOffset) { builder.AddStruct(0, fromOffset.Value, 0); }
  public static void AddTo(FlatBufferBuilder builder, Offset<ConnectionEntity> toOffset) { builder.AddStruct(1, toOffset.Value, 0); }
  public static Offset<BreakLogisticsConnectionRequest> EndBreakLogisticsConnectionRequest(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<BreakLogisticsConnectionRequest>(o);
  }
}


}
