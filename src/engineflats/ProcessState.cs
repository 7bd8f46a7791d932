/*
 * Reads and writes a one-field table holding a byte state in a FlatBuffers buffer;
 * CreateProcessState does it in one call, or a caller uses Start, AddCurrentState and End in that
 * order, with no other object begun between them.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ProcessState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ProcessState GetRootAsProcessState(ByteBuffer _bb) { return GetRootAsProcessState(_bb, new ProcessState()); }
  public static ProcessState GetRootAsProcessState(ByteBuffer _bb, ProcessState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ProcessState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Slot 4 is the first field's vtable entry; when it is 0 the field was not stored, so 0 is
  /// returned.
  /// </summary>
  public byte CurrentState { get { int o = __p.__offset(4); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }

  public static Offset<ProcessState> CreateProcessState(FlatBufferBuilder builder,
      byte currentState = 0) {
    builder.StartObject(1);
    ProcessState.AddCurrentState(builder, currentState);
    return ProcessState.EndProcessState(builder);
  }

  public static void StartProcessState(FlatBufferBuilder builder) { builder.StartObject(1); }
  /// <summary>
  /// A value equal to the default 0 is skipped by the builder, and the getter's 0 fallback returns
  /// that same value on read.
  /// </summary>
  public static void AddCurrentState(FlatBufferBuilder builder, byte currentState) { builder.AddByte(0, currentState, 0); }
  public static Offset<ProcessState> EndProcessState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ProcessState>(o);
  }
}


}
