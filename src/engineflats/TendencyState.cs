/*
 * Holds one signed integer in a FlatBuffers table. It is read straight from the shared buffer and
 * written with the Start, Add, End sequence or the Create shortcut.
 */
namespace engineflats
{

using global::System;
using global::System.Collections.Generic;
using global::FlatBuffers;

public struct TendencyState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static TendencyState GetRootAsTendencyState(ByteBuffer _bb) { return GetRootAsTendencyState(_bb, new TendencyState()); }
  public static TendencyState GetRootAsTendencyState(ByteBuffer _bb, TendencyState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public TendencyState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Vtable offset 4 is field slot 0, which matches AddTendency. A negative value is stored as it
  /// is, and a zero is never written.
  /// </summary>
  public int Tendency { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetInt(o + __p.bb_pos) : (int)0; } }

  public static Offset<TendencyState> CreateTendencyState(FlatBufferBuilder builder,
      int tendency = 0) {
    // StartObject(1) must come before any Add, and no other table may be under construction on
    // this builder.
    builder.StartObject(1);
    TendencyState.AddTendency(builder, tendency);
    return TendencyState.EndTendencyState(builder);
  }

  public static void StartTendencyState(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddTendency(FlatBufferBuilder builder, int tendency) { builder.AddInt(0, tendency, 0); }
  public static Offset<TendencyState> EndTendencyState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<TendencyState>(o);
  }
};


}
