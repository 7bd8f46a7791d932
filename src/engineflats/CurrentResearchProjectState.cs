/*
 * Stores which research project is current as one ushort in a single-slot table, written through
 * CreateCurrentResearchProjectState or through Start, Add and End.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct CurrentResearchProjectState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static CurrentResearchProjectState GetRootAsCurrentResearchProjectState(ByteBuffer _bb) { return GetRootAsCurrentResearchProjectState(_bb, new CurrentResearchProjectState()); }
  public static CurrentResearchProjectState GetRootAsCurrentResearchProjectState(ByteBuffer _bb, CurrentResearchProjectState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public CurrentResearchProjectState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Read from vtable slot 4; when the slot is empty the value is 0.
  /// </summary>
  public ushort CurrentResearchProject { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }

  public static Offset<CurrentResearchProjectState> CreateCurrentResearchProjectState(FlatBufferBuilder builder,
      ushort currentResearchProject = 0) {
    // StartObject(1) must match the highest field id plus one, here 0 + 1.
    builder.StartObject(1);
    CurrentResearchProjectState.AddCurrentResearchProject(builder, currentResearchProject);
    return CurrentResearchProjectState.EndCurrentResearchProjectState(builder);
  }

  public static void StartCurrentResearchProjectState(FlatBufferBuilder builder) { builder.StartObject(1); }
  /// <summary>
  /// The builder skips a value equal to the default 0 unless it forces defaults, so project 0 is
  /// normally left out and a reader cannot tell it from no field.
  /// </summary>
  public static void AddCurrentResearchProject(FlatBufferBuilder builder, ushort currentResearchProject) { builder.AddUshort(0, currentResearchProject, 0); }
  public static Offset<CurrentResearchProjectState> EndCurrentResearchProjectState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<CurrentResearchProjectState>(o);
  }
}


}
