/*
 * Holds a list of GoalProgress structs in a FlatBuffers table as a vector of 8-byte entries.
 * Readers index the vector in place. Writers finish the vector first, then add its offset to the
 * table.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct GoalsState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static GoalsState GetRootAsGoalsState(ByteBuffer _bb) { return GetRootAsGoalsState(_bb, new GoalsState()); }
  public static GoalsState GetRootAsGoalsState(ByteBuffer _bb, GoalsState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public GoalsState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Entry j starts at the vector base plus j times 8, so j = 3 reads bytes 24 to 31. j must stay
  /// between 0 and GoalsLength minus 1.
  /// </summary>
  public GoalProgress? Goals(int j) { int o = __p.__offset(4); return o != 0 ? (GoalProgress?)(new GoalProgress()).__assign(__p.__vector(o) + j * 8, __p.bb) : null; }
  public int GoalsLength { get { int o = __p.__offset(4); return o != 0 ? __p.__vector_len(o) : 0; } }

  public static Offset<GoalsState> CreateGoalsState(FlatBufferBuilder builder,
      VectorOffset goalsOffset = default(VectorOffset)) {
    builder.StartObject(1);
    GoalsState.AddGoals(builder, goalsOffset);
    return GoalsState.EndGoalsState(builder);
  }

  public static void StartGoalsState(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddGoals(FlatBufferBuilder builder, VectorOffset goalsOffset) { builder.AddOffset(0, goalsOffset.Value, 0); }
  /// <summary>
  /// Next, write each GoalProgress in reverse order and call builder.EndVector. Do all of this
  /// before StartGoalsState, because the builder rejects nesting.
  /// </summary>
  public static void StartGoalsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(8, numElems, 4); }
  public static Offset<GoalsState> EndGoalsState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<GoalsState>(o);
  }
}


}
