/*
 * Holds a Coordinate2 struct stored inline in a one-field FlatBuffers table, written with
 * StartPosition, AddCoordinate and EndPosition.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct Position : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static Position GetRootAsPosition(ByteBuffer _bb) { return GetRootAsPosition(_bb, new Position()); }
  public static Position GetRootAsPosition(ByteBuffer _bb, Position obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public Position __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// The struct sits inside this table, so the reader uses the field position directly instead of
  /// following an offset. An absent field gives null.
  /// </summary>
  public Coordinate2? Coordinate { get { int o = __p.__offset(4); return o != 0 ? (Coordinate2?)(new Coordinate2()).__assign(o + __p.bb_pos, __p.bb) : null; } }

  public static void StartPosition(FlatBufferBuilder builder) { builder.StartObject(1); }
  /// <summary>
  /// The builder requires the Coordinate2 to be written immediately before this call while the
  /// table is open. An offset of 0 is skipped.
  /// </summary>
  public static void AddCoordinate(FlatBufferBuilder builder, Offset<Coordinate2> coordinateOffset) { builder.AddStruct(0, coordinateOffset.Value, 0); }
  public static Offset<Position> EndPosition(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<Position>(o);
  }
};


}
