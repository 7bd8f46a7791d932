/*
 * Holds one placement request as a FlatBuffers table: a Coordinate2 struct, a rotation byte and a
 * ushort buildable id. A writer starts the object with room for three slots, adds the fields in
 * any order, and ends it to get the offset that a parent table or Finish uses.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct BuildMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static BuildMessage GetRootAsBuildMessage(ByteBuffer _bb) { return GetRootAsBuildMessage(_bb, new BuildMessage()); }
  public static BuildMessage GetRootAsBuildMessage(ByteBuffer _bb, BuildMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public BuildMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public Coordinate2? Position { get { int o = __p.__offset(4); return o != 0 ? (Coordinate2?)(new Coordinate2()).__assign(o + __p.bb_pos, __p.bb) : null; } }
  /// <summary>
  /// A missing Rotation or BuildableID reads as 0. The Add methods omit that same value, so 0 and
  /// absent look identical to readers.
  /// </summary>
  public byte Rotation { get { int o = __p.__offset(6); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }
  public ushort BuildableID { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }

  public static void StartBuildMessage(FlatBufferBuilder builder) { builder.StartObject(3); }
  /// <summary>
  /// The Coordinate2 must be the most recent thing written to the builder when this runs, because
  /// structs are stored inline.
  /// </summary>
  public static void AddPosition(FlatBufferBuilder builder, Offset<Coordinate2> positionOffset) { builder.AddStruct(0, positionOffset.Value, 0); }
  public static void AddRotation(FlatBufferBuilder builder, byte rotation) { builder.AddByte(1, rotation, 0); }
  public static void AddBuildableID(FlatBufferBuilder builder, ushort buildableID) { builder.AddUshort(2, buildableID, 0); }
  public static Offset<BuildMessage> EndBuildMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<BuildMessage>(o);
  }
}


}
