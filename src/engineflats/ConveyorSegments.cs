/*
 * Describes one conveyor segment through three scalar fields in a three-slot table: an id, a raw
 * direction byte and a distance. The table can be read from a root buffer or from a parent offset.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ConveyorSegments : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ConveyorSegments GetRootAsConveyorSegments(ByteBuffer _bb) { return GetRootAsConveyorSegments(_bb, new ConveyorSegments()); }
  public static ConveyorSegments GetRootAsConveyorSegments(ByteBuffer _bb, ConveyorSegments obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ConveyorSegments __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public uint ConveyorID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  /// <summary>
  /// Returned as a plain byte with no enum mapping; 0 is both the default and what an unwritten
  /// field gives.
  /// </summary>
  public byte Direction { get { int o = __p.__offset(6); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }
  public ushort Distance { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }

  public static Offset<ConveyorSegments> CreateConveyorSegments(FlatBufferBuilder builder,
      uint conveyorID = 0,
      byte direction = 0,
      ushort distance = 0) {
    // Fields go in by size, so the builder inserts less padding: the 4-byte id first, then the
    // 2-byte distance, then the 1-byte direction. The vtable ids stay 0, 1 and 2 whatever this
    // order, as set in the Add methods.
    builder.StartObject(3);
    ConveyorSegments.AddConveyorID(builder, conveyorID);
    ConveyorSegments.AddDistance(builder, distance);
    ConveyorSegments.AddDirection(builder, direction);
    return ConveyorSegments.EndConveyorSegments(builder);
  }

  public static void StartConveyorSegments(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddConveyorID(FlatBufferBuilder builder, uint conveyorID) { builder.AddUint(0, conveyorID, 0); }
  public static void AddDirection(FlatBufferBuilder builder, byte direction) { builder.AddByte(1, direction, 0); }
  public static void AddDistance(FlatBufferBuilder builder, ushort distance) { builder.AddUshort(2, distance, 0); }
  public static Offset<ConveyorSegments> EndConveyorSegments(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ConveyorSegments>(o);
  }
}


}
