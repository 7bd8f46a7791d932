/*
 * Describes a change to a workplace: its id, plus position, dimensions and anchor as Coordinate2
 * structs stored inline in the table. No one-step Create method exists, so writers call
 * StartCustomizeWorkplaceMessage, then the Add methods, then EndCustomizeWorkplaceMessage.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct CustomizeWorkplaceMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static CustomizeWorkplaceMessage GetRootAsCustomizeWorkplaceMessage(ByteBuffer _bb) { return GetRootAsCustomizeWorkplaceMessage(_bb, new CustomizeWorkplaceMessage()); }
  public static CustomizeWorkplaceMessage GetRootAsCustomizeWorkplaceMessage(ByteBuffer _bb, CustomizeWorkplaceMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public CustomizeWorkplaceMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public uint WorkplaceID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  /// <summary>
  /// Struct fields hold their bytes directly in the table, so the struct is at the field's own
  /// position rather than behind an offset; null means the field was never added.
  /// </summary>
  public Coordinate2? Position { get { int o = __p.__offset(6); return o != 0 ? (Coordinate2?)(new Coordinate2()).__assign(o + __p.bb_pos, __p.bb) : null; } }
  public Coordinate2? Dimensions { get { int o = __p.__offset(8); return o != 0 ? (Coordinate2?)(new Coordinate2()).__assign(o + __p.bb_pos, __p.bb) : null; } }
  public Coordinate2? AnchorPos { get { int o = __p.__offset(10); return o != 0 ? (Coordinate2?)(new Coordinate2()).__assign(o + __p.bb_pos, __p.bb) : null; } }

  /// <summary>
  /// Four slots: id 0 is the workplace id, and ids 1 to 3 are the coordinate structs.
  /// </summary>
  public static void StartCustomizeWorkplaceMessage(FlatBufferBuilder builder) { builder.StartObject(4); }
  public static void AddWorkplaceID(FlatBufferBuilder builder, uint workplaceID) { builder.AddUint(0, workplaceID, 0); }
  /// <summary>
  /// CreateCoordinate2 must be called right before this, while the table is open, because AddStruct
  /// records the struct just written in place.
  /// </summary>
  public static void AddPosition(FlatBufferBuilder builder, Offset<Coordinate2> positionOffset) { builder.AddStruct(1, positionOffset.Value, 0); }
  public static void AddDimensions(FlatBufferBuilder builder, Offset<Coordinate2> dimensionsOffset) { builder.AddStruct(2, dimensionsOffset.Value, 0); }
  public static void AddAnchorPos(FlatBufferBuilder builder, Offset<Coordinate2> anchorPosOffset) { builder.AddStruct(3, anchorPosOffset.Value, 0); }
  public static Offset<CustomizeWorkplaceMessage> EndCustomizeWorkplaceMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<CustomizeWorkplaceMessage>(o);
  }
}


}
