/*
 * Maps a pair of floats onto a FlatBuffers buffer: X at byte 0 and Y at byte 4, read from the
 * stored position and written inline by CreateVector2.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

/// <summary>
/// Planar position or velocity, 8 bytes read in place with no vtable. Not UnityEngine.Vector2.
/// </summary>
public struct Vector2 : IFlatbufferObject
{
  private Struct __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public Vector2 __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public float X { get { return __p.bb.GetFloat(__p.bb_pos + 0); } }
  public float Y { get { return __p.bb.GetFloat(__p.bb_pos + 4); } }

  public static Offset<Vector2> CreateVector2(FlatBufferBuilder builder, float X, float Y) {
    builder.Prep(4, 8);
    // The builder writes back to front, so Y goes in first to end up after X.
    builder.PutFloat(Y);
    builder.PutFloat(X);
    return new Offset<Vector2>(builder.Offset);
  }
};


}
