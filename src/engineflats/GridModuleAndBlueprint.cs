/*
 * Pairs an inline BlueprintGridModule struct with a 32-bit blueprint ID in one FlatBuffers table.
 * Reading wraps the table in a ByteBuffer. Writing goes through StartGridModuleAndBlueprint, the
 * two Add methods and EndGridModuleAndBlueprint.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct GridModuleAndBlueprint : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static GridModuleAndBlueprint GetRootAsGridModuleAndBlueprint(ByteBuffer _bb) { return GetRootAsGridModuleAndBlueprint(_bb, new GridModuleAndBlueprint()); }
  public static GridModuleAndBlueprint GetRootAsGridModuleAndBlueprint(ByteBuffer _bb, GridModuleAndBlueprint obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public GridModuleAndBlueprint __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// The struct view points into the table itself at the field's offset. Null is returned when no
  /// grid module was written.
  /// </summary>
  public BlueprintGridModule? GridModule { get { int o = __p.__offset(4); return o != 0 ? (BlueprintGridModule?)(new BlueprintGridModule()).__assign(o + __p.bb_pos, __p.bb) : null; } }
  public uint BlueprintID { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }

  public static void StartGridModuleAndBlueprint(FlatBufferBuilder builder) { builder.StartObject(2); }
  /// <summary>
  /// The BlueprintGridModule has to be created in the builder immediately before this call, since
  /// structs inside tables are written inline.
  /// </summary>
  public static void AddGridModule(FlatBufferBuilder builder, Offset<BlueprintGridModule> gridModuleOffset) { builder.AddStruct(0, gridModuleOffset.Value, 0); }
  public static void AddBlueprintID(FlatBufferBuilder builder, uint blueprintID) { builder.AddUint(1, blueprintID, 0); }
  public static Offset<GridModuleAndBlueprint> EndGridModuleAndBlueprint(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<GridModuleAndBlueprint>(o);
  }
}


}
