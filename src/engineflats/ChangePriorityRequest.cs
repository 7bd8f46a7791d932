/*
 * Reads and writes a FlatBuffers table with two ConnectionEntity structs, From and To, and a
 * signed int Delta. When reading, each struct getter returns null if its field is absent, and
 * Delta returns 0. When writing, the calls go StartChangePriorityRequest, then the Add calls, then
 * EndChangePriorityRequest. Because structs are inline, each ConnectionEntity has to be created
 * right before its own AddFrom or AddTo call; creating both structs first and then adding both
 * does not work.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ChangePriorityRequest : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ChangePriorityRequest GetRootAsChangePriorityRequest(ByteBuffer _bb) { return GetRootAsChangePriorityRequest(_bb, new ChangePriorityRequest()); }
  public static ChangePriorityRequest GetRootAsChangePriorityRequest(ByteBuffer _bb, ChangePriorityRequest obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ChangePriorityRequest __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public ConnectionEntity? From { get { int o = __p.__offset(4); return o != 0 ? (ConnectionEntity?)(new ConnectionEntity()).__assign(o + __p.bb_pos, __p.bb) : null; } }
  public ConnectionEntity? To { get { int o = __p.__offset(6); return o != 0 ? (ConnectionEntity?)(new ConnectionEntity()).__assign(o + __p.bb_pos, __p.bb) : null; } }
  /// <summary>
  /// Delta is signed, so negative changes can be stored; a Delta of 0 reads the same as a missing
  /// field.
  /// </summary>
  public int Delta { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetInt(o + __p.bb_pos) : (int)0; } }

  public static void StartChangePriorityRequest(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddFrom(FlatBufferBuilder builder, Offset<ConnectionEntity> fromOffset) { builder.AddStruct(0, fromOffset.Value, 0); }
  public static void AddTo(FlatBufferBuilder builder, Offset<ConnectionEntity> toOffset) { builder.AddStruct(1, toOffset.Value, 0); }
  /// <summary>
  /// Slot 2 gives vtable offset 8. A Delta of 0 is not written, because it equals the default.
  /// </summary>
  public static void AddDelta(FlatBufferBuilder builder, int delta) { builder.AddInt(2, delta, 0); }
  public static Offset<ChangePriorityRequest> EndChangePriorityRequest(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ChangePriorityRequest>(o);
  }
}


}
