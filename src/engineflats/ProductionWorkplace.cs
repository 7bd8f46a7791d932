/*
 * Records which employee occupies a production workplace as a one-field FlatBuffers table. Readers
 * get a view over the buffer through GetRoot or __assign; writers call CreateProductionWorkplace
 * or Start, AddAssignedEmployee and End on one builder.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ProductionWorkplace : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ProductionWorkplace GetRootAsProductionWorkplace(ByteBuffer _bb) { return GetRootAsProductionWorkplace(_bb, new ProductionWorkplace()); }
  public static ProductionWorkplace GetRootAsProductionWorkplace(ByteBuffer _bb, ProductionWorkplace obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ProductionWorkplace __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// 0 when no employee is assigned.
  /// </summary>
  public uint AssignedEmployee { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }

  /// <summary>
  /// Returns the table's offset in the builder, which a parent table or vector stores before the
  /// buffer is finished.
  /// </summary>
  public static Offset<ProductionWorkplace> CreateProductionWorkplace(FlatBufferBuilder builder,
      uint assignedEmployee = 0) {
    builder.StartObject(1);
    ProductionWorkplace.AddAssignedEmployee(builder, assignedEmployee);
    return ProductionWorkplace.EndProductionWorkplace(builder);
  }

  public static void StartProductionWorkplace(FlatBufferBuilder builder) { builder.StartObject(1); }
  /// <summary>
  /// Because 0 equals the builder default, an unassigned workplace leaves the field out entirely
  /// and the getter's fallback supplies 0.
  /// </summary>
  public static void AddAssignedEmployee(FlatBufferBuilder builder, uint assignedEmployee) { builder.AddUint(0, assignedEmployee, 0); }
  public static Offset<ProductionWorkplace> EndProductionWorkplace(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ProductionWorkplace>(o);
  }
}


}
