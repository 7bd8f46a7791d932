/*
 * Reads and writes a FlatBuffers table that holds a Coordinate2 position, a rotation byte and a
 * ushort BuildableID. On the read side, GetRootAsCanBuildRequest follows the root offset to the
 * table, and each property looks its field up through the vtable, giving null or 0 when the field
 * is absent. On the write side, calls on one builder must go StartCanBuildRequest, then the Add
 * methods, then EndCanBuildRequest.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct CanBuildRequest : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static CanBuildRequest GetRootAsCanBuildRequest(ByteBuffer _bb) { return GetRootAsCanBuildRequest(_bb, new CanBuildRequest()); }
  /// <summary>
  /// The int at the buffer's current Position is the offset to the table, relative to that
  /// Position; with Position 8 and a stored 12, the table starts at 20.
  /// </summary>
  public static CanBuildRequest GetRootAsCanBuildRequest(ByteBuffer _bb, CanBuildRequest obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public CanBuildRequest __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// An offset of 0 means the field was never written, so null is returned rather than a zeroed
  /// struct.
  /// </summary>
  public Coordinate2? Position { get { int o = __p.__offset(4); return o != 0 ? (Coordinate2?)(new Coordinate2()).__assign(o + __p.bb_pos, __p.bb) : null; } }
  public byte Rotation { get { int o = __p.__offset(6); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }
  public ushort BuildableID { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }

  public static void StartCanBuildRequest(FlatBufferBuilder builder) { builder.StartObject(3); }
  /// <summary>
  /// The builder needs the Coordinate2 struct to be written immediately before this call, because
  /// structs are stored inline in the table.
  /// </summary>
  public static void AddPosition(FlatBufferBuilder builder, Offset<Coordinate2> positionOffset) { builder.AddStruct(0, positionOffset.Value, 0); }
  public static void AddRotation(FlatBufferBuilder builder, byte rotation) { builder.AddByte(1, rotation, 0); }
  /// <summary>
  /// Field slot 2 maps to vtable offset 4 + 2*2 = 8, which is the offset the BuildableID getter
  /// reads.
  /// </summary>
  public static void AddBuildableID(FlatBufferBuilder builder, ushort buildableID) { builder.AddUshort(2, buildableID, 0); }
  public static Offset<CanBuildRequest> EndCanBuildRequest(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<CanBuildRequest>(o);
  }
}


}
