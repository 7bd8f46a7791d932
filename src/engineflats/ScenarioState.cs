/*
 * Reads and writes a FlatBuffers table with a single flag. A reader points a view into a
 * ByteBuffer, and a writer fills an open FlatBufferBuilder through Start, Add and End, or through
 * the Create shortcut.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ScenarioState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ScenarioState GetRootAsScenarioState(ByteBuffer _bb) { return GetRootAsScenarioState(_bb, new ScenarioState()); }
  public static ScenarioState GetRootAsScenarioState(ByteBuffer _bb, ScenarioState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ScenarioState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// The flag lives in one byte, and any nonzero byte reads as true. A field missing from the
  /// vtable reads as false.
  /// </summary>
  public bool CompanyBrandingBlocked { get { int o = __p.__offset(4); return o != 0 ? 0!=__p.bb.Get(o + __p.bb_pos) : false; } }

  public static Offset<ScenarioState> CreateScenarioState(FlatBufferBuilder builder,
      bool companyBrandingBlocked = false) {
    builder.StartObject(1);
    ScenarioState.AddCompanyBrandingBlocked(builder, companyBrandingBlocked);
    return ScenarioState.EndScenarioState(builder);
  }

  public static void StartScenarioState(FlatBufferBuilder builder) { builder.StartObject(1); }
  /// <summary>
  /// When the value equals the default false, the builder writes nothing, so a false flag costs no
  /// bytes and still reads back as false.
  /// </summary>
  public static void AddCompanyBrandingBlocked(FlatBufferBuilder builder, bool companyBrandingBlocked) { builder.AddBool(0, companyBrandingBlocked, false); }
  public static Offset<ScenarioState> EndScenarioState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ScenarioState>(o);
  }
}


}
