/*
 * Holds an employee record in a FlatBuffers table. Readers wrap a ByteBuffer at a table position
 * and look up each field through its vtable slot. Writers call StartEmployeeState, the Add methods
 * and EndEmployeeState on one FlatBufferBuilder. A field equal to its default is not written and
 * reads back as that default.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct EmployeeState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static EmployeeState GetRootAsEmployeeState(ByteBuffer _bb) { return GetRootAsEmployeeState(_bb, new EmployeeState()); }
  public static EmployeeState GetRootAsEmployeeState(ByteBuffer _bb, EmployeeState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public EmployeeState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Fields 0, 1 and 2 map to vtable offsets 4, 6 and 8. __offset returns 0 for an absent field, so
  /// Male is returned here.
  /// </summary>
  public Gender Gender { get { int o = __p.__offset(4); return o != 0 ? (Gender)__p.bb.Get(o + __p.bb_pos) : Gender.Male; } }
  public bool IsFired { get { int o = __p.__offset(6); return o != 0 ? 0!=__p.bb.Get(o + __p.bb_pos) : false; } }
  public float HiredAtTime { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }

  public static Offset<EmployeeState> CreateEmployeeState(FlatBufferBuilder builder,
      Gender gender = Gender.Male,
      bool isFired = false,
      float hiredAtTime = 0.0f) {
    builder.StartObject(3);
    // Fields are added widest first, the 4-byte float before the 1-byte values, which keeps
    // alignment padding down.
    EmployeeState.AddHiredAtTime(builder, hiredAtTime);
    EmployeeState.AddIsFired(builder, isFired);
    EmployeeState.AddGender(builder, gender);
    return EmployeeState.EndEmployeeState(builder);
  }

  public static void StartEmployeeState(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddGender(FlatBufferBuilder builder, Gender gender) { builder.AddByte(0, (byte)gender, 0); }
  public static void AddIsFired(FlatBufferBuilder builder, bool isFired) { builder.AddBool(1, isFired, false); }
  public static void AddHiredAtTime(FlatBufferBuilder builder, float hiredAtTime) { builder.AddFloat(2, hiredAtTime, 0.0f); }
  public static Offset<EmployeeState> EndEmployeeState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<EmployeeState>(o);
  }
};


}
