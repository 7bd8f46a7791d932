/*
 * Wraps a FlatBuffers table with one float progress field, read in place from a buffer or written
 * through a builder. Create is the one-call path, and Start, AddCurrentProgress and End do the
 * same steps for callers who build the table themselves.
 */
namespace engineflats
{

using global::System;
using global::System.Collections.Generic;
using global::FlatBuffers;

public struct SuccessTokenProgressState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static SuccessTokenProgressState GetRootAsSuccessTokenProgressState(ByteBuffer _bb) { return GetRootAsSuccessTokenProgressState(_bb, new SuccessTokenProgressState()); }
  public static SuccessTokenProgressState GetRootAsSuccessTokenProgressState(ByteBuffer _bb, SuccessTokenProgressState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public SuccessTokenProgressState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// A missing vtable entry gives offset 0, so the getter returns 0.0 without reading the buffer. A
  /// stored 0.0 and an absent field read the same.
  /// </summary>
  public float CurrentProgress { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }

  public static Offset<SuccessTokenProgressState> CreateSuccessTokenProgressState(FlatBufferBuilder builder,
      float currentProgress = 0.0f) {
    builder.StartObject(1);
    SuccessTokenProgressState.AddCurrentProgress(builder, currentProgress);
    return SuccessTokenProgressState.EndSuccessTokenProgressState(builder);
  }

  public static void StartSuccessTokenProgressState(FlatBufferBuilder builder) { builder.StartObject(1); }
  /// <summary>
  /// The builder skips a value equal to the 0.0 default and leaves the vtable slot empty.
  /// </summary>
  public static void AddCurrentProgress(FlatBufferBuilder builder, float currentProgress) { builder.AddFloat(0, currentProgress, 0.0); }
  public static Offset<SuccessTokenProgressState> EndSuccessTokenProgressState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<SuccessTokenProgressState>(o);
  }
};


}
