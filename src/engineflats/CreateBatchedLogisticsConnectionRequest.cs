namespace engineflats
{

using global::System;
using global::FlatBuffers;

/// <summary>
/// Request table with two slots (Connection struct, Mode uint). It has the same layout as
/// BatchedLogisticsConnectionRequest, so a request started with either one can be finished with the
/// other.
/// </summary>
public struct CreateBatchedLogisticsConnectionRequest : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static CreateBatchedLogisticsConnectionRequest GetRootAsCreateBatchedLogisticsConnectionRequest(ByteBuffer _bb) { return GetRootAsCreateBatchedLogisticsConnectionRequest(_bb, new CreateBatchedLogisticsConnectionRequest()); }
  public static CreateBatchedLogisticsConnectionRequest GetRootAsCreateBatchedLogisticsConnectionRequest(ByteBuffer _bb, CreateBatchedLogisticsConnectionRequest obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public CreateBatchedLogisticsConnectionRequest __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public LogisticsConnection? Connection { get { int o = __p.__offset(4); return o != 0 ? (LogisticsConnection?)(new LogisticsConnection()).__assign(o + __p.bb_pos, __p.bb) : null; } }
  /// <summary>
  /// A LogisticsConnectionMode value; a missing field reads as 0 (Replace).
  /// </summary>
  public uint Mode { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }

  public static void StartCreateBatchedLogisticsConnectionRequest(FlatBufferBuilder builder) { builder.StartObject(2); }
  /// <summary>
  /// The LogisticsConnection must be written inline immediately before this call while the table is
  /// open.
  /// </summary>
  public static void AddConnection(FlatBufferBuilder builder, Offset<LogisticsConnection> connectionOffset) { builder.AddStruct(0, connectionOffset.Value, 0); }
  public static void AddMode(FlatBufferBuilder builder, uint mode) { builder.AddUint(1, mode, 0); }
  public static Offset<CreateBatchedLogisticsConnectionRequest> EndCreateBatchedLogisticsConnectionRequest(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<CreateBatchedLogisticsConnectionRequest>(o);
  }
}


}
