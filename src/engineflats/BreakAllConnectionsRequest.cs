/*
 * Wraps a FlatBuffers table that carries one ConnectionEntity struct. Each accessor reads straight
 * from the ByteBuffer at bb_pos plus the field offset found in the vtable.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct BreakAllConnectionsRequest : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static BreakAllConnectionsRequest GetRootAsBreakAllConnectionsRequest(ByteBuffer _bb) { return GetRootAsBreakAllConnectionsRequest(_bb, new BreakAllConnectionsRequest()); }
  /// <summary>
  /// The four bytes at the buffer's Position hold the offset of the root table, and adding Position
  /// turns that into an absolute index. For example, Position 8 holding 12 places the table at 20.
  /// </summary>
  public static BreakAllConnectionsRequest GetRootAsBreakAllConnectionsRequest(ByteBuffer _bb, BreakAllConnectionsRequest obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public BreakAllConnectionsRequest __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public ConnectionEntity? Center { get { int o = __p.__offset(4); return o != 0 ? (ConnectionEntity?)(new ConnectionEntity()).__assign(o + __p.bb_pos, __p.bb) : null; } }

  public static void StartBreakAllConnectionsRequest(FlatBufferBuilder builder) { builder.StartObject(1); }
  /// <summary>
  /// A struct is written inline, so the ConnectionEntity must be created on this builder
  /// immediately before AddCenter, after StartBreakAllConnectionsRequest.
  /// </summary>
  public static void AddCenter(FlatBufferBuilder builder, Offset<ConnectionEntity> centerOffset) { builder.AddStruct(0, centerOffset.Value, 0); }
  public static Offset<BreakAllConnectionsRequest> EndBreakAllConnectionsRequest(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<BreakAllConnectionsRequest>(o);
  }
}


}
