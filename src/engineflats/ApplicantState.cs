/*
 * Stores an applicant's hiring cost and wage as 16-bit unsigned values, and an application start
 * time and duration as floats, in a four-field FlatBuffers table. Accessors read each value in
 * place from the buffer and yield 0 for anything left out. Builders call CreateApplicantState, or
 * call StartApplicantState, the Add methods and EndApplicantState on one builder in that order.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ApplicantState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ApplicantState GetRootAsApplicantState(ByteBuffer _bb) { return GetRootAsApplicantState(_bb, new ApplicantState()); }
  public static ApplicantState GetRootAsApplicantState(ByteBuffer _bb, ApplicantState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ApplicantState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Slot 0 sits at vtable offset 4, and the stored value ranges from 0 to 65535.
  /// </summary>
  public ushort HiringCost { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }
  public ushort Wage { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }
  public float ApplicationStartTime { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  public float ApplicationDuration { get { int o = __p.__offset(10); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }

  public static Offset<ApplicantState> CreateApplicantState(FlatBufferBuilder builder,
      ushort hiringCost = 0,
      ushort wage = 0,
      float applicationStartTime = 0.0f,
      float applicationDuration = 0.0f) {
    builder.StartObject(4);
    // The 4-byte floats go in before the 2-byte ushorts so the larger fields come first; each Add
    // still targets its own slot index, so call order does not change the layout readers see.
    ApplicantState.AddApplicationDuration(builder, applicationDuration);
    ApplicantState.AddApplicationStartTime(builder, applicationStartTime);
    ApplicantState.AddWage(builder, wage);
    ApplicantState.AddHiringCost(builder, hiringCost);
    return ApplicantState.EndApplicantState(builder);
  }

  public static void StartApplicantState(FlatBufferBuilder builder) { builder.StartObject(4); }
  public static void AddHiringCost(FlatBufferBuilder builder, ushort hiringCost) { builder.AddUshort(0, hiringCost, 0); }
  /// <summary>
  /// A wage of 0 matches the default and is not written, which reads back the same as an unset
  /// wage.
  /// </summary>
  public static void AddWage(FlatBufferBuilder builder, ushort wage) { builder.AddUshort(1, wage, 0); }
  public static void AddApplicationStartTime(FlatBufferBuilder builder, float applicationStartTime) { builder.AddFloat(2, applicationStartTime, 0.0f); }
  public static void AddApplicationDuration(FlatBufferBuilder builder, float applicationDuration) { builder.AddFloat(3, applicationDuration, 0.0f); }
  public static Offset<ApplicantState> EndApplicantState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ApplicantState>(o);
  }
};


}
