/*
 * Wraps a table whose only field is a vector of inline 12-byte rule structs. Writers start the
 * vector with StartRulesVector, write each rule with CreateLogisticsRule in reverse order, end the
 * vector, and then pass its offset to CreateLogisticsRulesState.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct LogisticsRulesState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static LogisticsRulesState GetRootAsLogisticsRulesState(ByteBuffer _bb) { return GetRootAsLogisticsRulesState(_bb, new LogisticsRulesState()); }
  public static LogisticsRulesState GetRootAsLogisticsRulesState(ByteBuffer _bb, LogisticsRulesState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public LogisticsRulesState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Element j starts j times 12 bytes after the vector data, matching the size of a rule struct. j
  /// must stay below RulesLength, and null is returned when no vector was stored.
  /// </summary>
  public LogisticsRule? Rules(int j) { int o = __p.__offset(4); return o != 0 ? (LogisticsRule?)(new LogisticsRule()).__assign(__p.__vector(o) + j * 12, __p.bb) : null; }
  public int RulesLength { get { int o = __p.__offset(4); return o != 0 ? __p.__vector_len(o) : 0; } }

  public static Offset<LogisticsRulesState> CreateLogisticsRulesState(FlatBufferBuilder builder,
      VectorOffset rulesOffset = default(VectorOffset)) {
    builder.StartObject(1);
    LogisticsRulesState.AddRules(builder, rulesOffset);
    return LogisticsRulesState.EndLogisticsRulesState(builder);
  }

  public static void StartLogisticsRulesState(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddRules(FlatBufferBuilder builder, VectorOffset rulesOffset) { builder.AddOffset(0, rulesOffset.Value, 0); }
  /// <summary>
  /// The element size of 12 and the alignment of 4 must match what CreateLogisticsRule writes.
  /// </summary>
  public static void StartRulesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(12, numElems, 4); }
  public static Offset<LogisticsRulesState> EndLogisticsRulesState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<LogisticsRulesState>(o);
  }
}


}
