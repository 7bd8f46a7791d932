/*
 * Stores the employee ID assigned to a research workplace in a one-field FlatBuffers table, read
 * from the buffer on access and written by CreateResearchWorkplace or by Start,
 * AddAssignedEmployee and End in that order.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ResearchWorkplace : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ResearchWorkplace GetRootAsResearchWorkplace(ByteBuffer _bb) { return GetRootAsResearchWorkplace(_bb, new ResearchWorkplace()); }
  public static ResearchWorkplace GetRootAsResearchWorkplace(ByteBuffer _bb, ResearchWorkplace obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ResearchWorkplace __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Reads slot 4; an ID of 0, whether stored or omitted, comes back as 0.
  /// </summary>
  public uint AssignedEmployee { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }

  public static Offset<ResearchWorkplace> CreateResearchWorkplace(FlatBufferBuilder builder,
      uint assignedEmployee = 0) {
    builder.StartObject(1);
    ResearchWorkplace.AddAssignedEmployee(builder, assignedEmployee);
    return ResearchWorkplace.EndResearchWorkplace(builder);
  }

  public static void StartResearchWorkplace(FlatBufferBuilder builder) { builder.StartObject(1); }
  /// <summary>
  /// An ID equal to the default 0 is not emitted, so a workplace with ID 0 produces a table with no
  /// fields.
  /// </summary>
  public static void AddAssignedEmployee(FlatBufferBuilder builder, uint assignedEmployee) { builder.AddUint(0, assignedEmployee, 0); }
  public static Offset<ResearchWorkplace> EndResearchWorkplace(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ResearchWorkplace>(o);
  }
}


}
