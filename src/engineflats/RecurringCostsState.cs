/*
 * Carries a single float cost in a FlatBuffers table, read on demand from the buffer and written
 * in one builder session of Start, AddCosts and End, or by CreateRecurringCostsState.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct RecurringCostsState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static RecurringCostsState GetRootAsRecurringCostsState(ByteBuffer _bb) { return GetRootAsRecurringCostsState(_bb, new RecurringCostsState()); }
  public static RecurringCostsState GetRootAsRecurringCostsState(ByteBuffer _bb, RecurringCostsState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public RecurringCostsState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// The vtable entry at 4 is 0 when costs were not stored, and then 0.0f is returned without
  /// reading the field.
  /// </summary>
  public float Costs { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }

  public static Offset<RecurringCostsState> CreateRecurringCostsState(FlatBufferBuilder builder,
      float costs = 0.0f) {
    builder.StartObject(1);
    RecurringCostsState.AddCosts(builder, costs);
    return RecurringCostsState.EndRecurringCostsState(builder);
  }

  public static void StartRecurringCostsState(FlatBufferBuilder builder) { builder.StartObject(1); }
  /// <summary>
  /// A cost of exactly 0.0f is omitted; any nonzero value, negative ones included, is written.
  /// </summary>
  public static void AddCosts(FlatBufferBuilder builder, float costs) { builder.AddFloat(0, costs, 0.0f); }
  public static Offset<RecurringCostsState> EndRecurringCostsState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<RecurringCostsState>(o);
  }
};


}
