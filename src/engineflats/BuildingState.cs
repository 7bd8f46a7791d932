/*
 * Records a building's index, whether it is unlocked, and its price in a three-slot FlatBuffers
 * table. It is built either with CreateBuildingState or with Start, the Add calls and End in
 * sequence.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct BuildingState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static BuildingState GetRootAsBuildingState(ByteBuffer _bb) { return GetRootAsBuildingState(_bb, new BuildingState()); }
  public static BuildingState GetRootAsBuildingState(ByteBuffer _bb, BuildingState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public BuildingState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public byte BuildingIndex { get { int o = __p.__offset(4); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }
  /// <summary>
  /// The flag is stored as a single byte. Any nonzero byte reads as true, and an absent field reads
  /// as false.
  /// </summary>
  public bool Unlocked { get { int o = __p.__offset(6); return o != 0 ? 0!=__p.bb.Get(o + __p.bb_pos) : false; } }
  public uint Price { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }

  public static Offset<BuildingState> CreateBuildingState(FlatBufferBuilder builder,
      byte buildingIndex = 0,
      bool unlocked = false,
      uint price = 0) {
    // Price, at 4 bytes, is added before the two 1-byte fields to keep padding low. For example,
    // price 0 with unlocked false stores only the index, and stores no fields at all if the index
    // is 0 too.
    builder.StartObject(3);
    BuildingState.AddPrice(builder, price);
    BuildingState.AddUnlocked(builder, unlocked);
    BuildingState.AddBuildingIndex(builder, buildingIndex);
    return BuildingState.EndBuildingState(builder);
  }

  public static void StartBuildingState(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddBuildingIndex(FlatBufferBuilder builder, byte buildingIndex) { builder.AddByte(0, buildingIndex, 0); }
  public static void AddUnlocked(FlatBufferBuilder builder, bool unlocked) { builder.AddBool(1, unlocked, false); }
  public static void AddPrice(FlatBufferBuilder builder, uint price) { builder.AddUint(2, price, 0); }
  public static Offset<BuildingState> EndBuildingState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<BuildingState>(o);
  }
};


}
