/*
 * Describes a timed walk as one FlatBuffers table: a start time, a walk speed and a vector of
 * 8-byte path elements. The path vector must be built and finished on the builder before the table
 * is started, because AddPath and CreateWalkOnPathState only record the vector's finished offset.
 * Readers get elements one at a time through Path(j), bounded by PathLength.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct WalkOnPathState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static WalkOnPathState GetRootAsWalkOnPathState(ByteBuffer _bb) { return GetRootAsWalkOnPathState(_bb, new WalkOnPathState()); }
  public static WalkOnPathState GetRootAsWalkOnPathState(ByteBuffer _bb, WalkOnPathState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public WalkOnPathState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public float StartTime { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  public float Walkspeed { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  /// <summary>
  /// Each element takes 8 bytes, so element j starts j * 8 bytes past the vector's data start; for
  /// example, j = 2 starts 16 bytes in. j is not checked against PathLength, so callers must keep
  /// it between 0 and PathLength - 1. The method returns null only when the path field is absent.
  /// </summary>
  public Vector2? Path(int j) { int o = __p.__offset(8); return o != 0 ? (Vector2?)(new Vector2()).__assign(__p.__vector(o) + j * 8, __p.bb) : null; }
  public int PathLength { get { int o = __p.__offset(8); return o != 0 ? __p.__vector_len(o) : 0; } }

  public static Offset<WalkOnPathState> CreateWalkOnPathState(FlatBufferBuilder builder,
      float startTime = 0.0f,
      float walkspeed = 0.0f,
      VectorOffset pathOffset = default(VectorOffset)) {
    builder.StartObject(3);
    WalkOnPathState.AddPath(builder, pathOffset);
    WalkOnPathState.AddWalkspeed(builder, walkspeed);
    WalkOnPathState.AddStartTime(builder, startTime);
    return WalkOnPathState.EndWalkOnPathState(builder);
  }

  public static void StartWalkOnPathState(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddStartTime(FlatBufferBuilder builder, float startTime) { builder.AddFloat(0, startTime, 0.0f); }
  public static void AddWalkspeed(FlatBufferBuilder builder, float walkspeed) { builder.AddFloat(1, walkspeed, 0.0f); }
  public static void AddPath(FlatBufferBuilder builder, VectorOffset pathOffset) { builder.AddOffset(2, pathOffset.Value, 0); }
  /// <summary>
  /// Declares 8-byte elements with 4-byte alignment. The builder writes back to front, so after
  /// this call the elements must be pushed last to first, and the vector must then be ended to get
  /// the VectorOffset that AddPath needs.
  /// </summary>
  public static void StartPathVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(8, numElems, 4); }
  public static Offset<WalkOnPathState> EndWalkOnPathState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<WalkOnPathState>(o);
  }
};


}
