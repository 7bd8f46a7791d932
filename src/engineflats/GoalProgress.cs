/*
 * Lays out an 8-byte, 4-aligned struct of two floats, with Current at byte 0 and Value at byte 4.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct GoalProgress : IFlatbufferObject
{
  private Struct __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public GoalProgress __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public float Current { get { return __p.bb.GetFloat(__p.bb_pos + 0); } }
  public float Value { get { return __p.bb.GetFloat(__p.bb_pos + 4); } }

  public static Offset<GoalProgress> CreateGoalProgress(FlatBufferBuilder builder, float Current, float Value) {
    builder.Prep(4, 8);
    // The builder writes backwards, so Value is put first to end up at byte 4.
    builder.PutFloat(Value);
    builder.PutFloat(Current);
    return new Offset<GoalProgress>(builder.Offset);
  }
}


}
