/*
 * Reads and writes a FlatBuffers table with one field, a building ID. The ID is read from vtable
 * offset 4 and defaults to 0 when it is absent. Writers can build the table in one call or open
 * it, add the ID and close it themselves.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct PartOfBuildingState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static PartOfBuildingState GetRootAsPartOfBuildingState(ByteBuffer _bb) { return GetRootAsPartOfBuildingState(_bb, new PartOfBuildingState()); }
  /// <summary>
  /// The int at Position is relative to Position itself, so the same buffer can be read from an
  /// offset other than 0.
  /// </summary>
  public static PartOfBuildingState GetRootAsPartOfBuildingState(ByteBuffer _bb, PartOfBuildingState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public PartOfBuildingState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public uint BuildingID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }

  /// <summary>
  /// The ID defaults to 0, so callers can leave it out. The builder then skips writing it, and
  /// readers get 0 back through the missing-field path.
  /// </summary>
  public static Offset<PartOfBuildingState> CreatePartOfBuildingState(FlatBufferBuilder builder,
      uint buildingID = 0) {
    builder.StartObject(1);
    PartOfBuildingState.AddBuildingID(builder, buildingID);
    return PartOfBuildingState.EndPartOfBuildingState(builder);
  }

  /// <summary>
  /// Start, Add and End must run in that order on one builder, with no other table open in between.
  /// </summary>
  public static void StartPartOfBuildingState(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddBuildingID(FlatBufferBuilder builder, uint buildingID) { builder.AddUint(0, buildingID, 0); }
  public static Offset<PartOfBuildingState> EndPartOfBuildingState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<PartOfBuildingState>(o);
  }
};


}
