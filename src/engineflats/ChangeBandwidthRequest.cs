/*
 * Reads and writes a FlatBuffers table that holds a ConnectionEntity struct, At, and a bool flag,
 * Increase. To build one, call StartChangeBandwidthRequest, then AddAt and AddIncrease, then
 * EndChangeBandwidthRequest. When reading, a missing At gives null and a missing Increase gives
 * false.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ChangeBandwidthRequest : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ChangeBandwidthRequest GetRootAsChangeBandwidthRequest(ByteBuffer _bb) { return GetRootAsChangeBandwidthRequest(_bb, new ChangeBandwidthRequest()); }
  public static ChangeBandwidthRequest GetRootAsChangeBandwidthRequest(ByteBuffer _bb, ChangeBandwidthRequest obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ChangeBandwidthRequest __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public ConnectionEntity? At { get { int o = __p.__offset(4); return o != 0 ? (ConnectionEntity?)(new ConnectionEntity()).__assign(o + __p.bb_pos, __p.bb) : null; } }
  /// <summary>
  /// The bool is stored as one byte, and any nonzero byte reads as true.
  /// </summary>
  public bool Increase { get { int o = __p.__offset(6); return o != 0 ? 0!=__p.bb.Get(o + __p.bb_pos) : false; } }

  public static void StartChangeBandwidthRequest(FlatBufferBuilder builder) { builder.StartObject(2); }
  /// <summary>
  /// The ConnectionEntity struct must be the last thing written to the builder before this call,
  /// since structs are placed inline.
  /// </summary>
  public static void AddAt(FlatBufferBuilder builder, Offset<ConnectionEntity> atOffset) { builder.AddStruct(0, atOffset.Value, 0); }
  /// <summary>
  /// False equals the default, so it is omitted from the buffer and reads back as false.
  /// </summary>
  public static void AddIncrease(FlatBufferBuilder builder, bool increase) { builder.AddBool(1, increase, false); }
  public static Offset<ChangeBandwidthRequest> EndChangeBandwidthRequest(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ChangeBandwidthRequest>(o);
  }
}


}
