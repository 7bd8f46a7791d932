namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct LogisticsWorkplace : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static LogisticsWorkplace GetRootAsLogisticsWorkplace(ByteBuffer _bb) { return GetRootAsLogisticsWorkplace(_bb, new LogisticsWorkplace()); }
  public static LogisticsWorkplace GetRootAsLogisticsWorkplace(ByteBuffer _bb, LogisticsWorkplace obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public LogisticsWorkplace __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public uint Employees(int j) { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(__p.__vector(o) + j * 4) : (uint)0; }
  public int EmployeesLength { get { int o = __p.__offset(4); return o != 0 ? __p.__vector_len(o) : 0; } }
#if ENABLE_SPAN_T
  public Span<uint> GetEmployeesBytes() { int o = __p.__offset(4); return o != 0 ? __p.__vector_as_span<uint>(o, 4) : new Span<uint>(); }
#else
  public ArraySegment<byte>? GetEmployeesBytes() { return __p.__vector_as_arraysegment(4); }
#endif
  public uint[] GetEmployeesArray() { return __p.__vector_as_array<uint>(4); }

  public static Offset<LogisticsWorkplace> CreateLogisticsWorkplace(FlatBufferBuilder builder,
      VectorOffset employeesOffset = default(VectorOffset)) {
    builder.StartObject(1);
    LogisticsWorkplace.AddEmployees(builder, employeesOffset);
    return LogisticsWorkplace.EndLogisticsWorkplace(builder);
  }

  public static void StartLogisticsWorkplace(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddEmployees(FlatBufferBuilder builder, VectorOffset employeesOffset) { builder.AddOffset(0, employeesOffset.Value, 0); }
  public static VectorOffset CreateEmployeesVector(FlatBufferBuilder builder, uint[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddUint(data[i]); return builder.EndVector(); }
  public static void StartEmployeesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static Offset<LogisticsWorkplace> EndLogisticsWorkplace(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<LogisticsWorkplace>(o);
  }
}


}
