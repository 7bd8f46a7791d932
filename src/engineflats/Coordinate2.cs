/*
 * Packs an X and Y pair of shorts into a 4-byte inline struct used by other tables and vectors in
 * this namespace.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

/// <summary>
/// Tile coordinate, 4 bytes read in place with no vtable.
/// </summary>
public struct Coordinate2 : IFlatbufferObject
{
  private Struct __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public Coordinate2 __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public short X { get { return __p.bb.GetShort(__p.bb_pos + 0); } }
  public short Y { get { return __p.bb.GetShort(__p.bb_pos + 2); } }

  public static Offset<Coordinate2> CreateCoordinate2(FlatBufferBuilder builder, short X, short Y) {
    // Aligns to 2 and reserves 4 bytes. Since the builder grows backwards, Y is put first to land
    // at offset 2, and X last to land at offset 0.
    builder.Prep(2, 4);
    builder.PutShort(Y);
    builder.PutShort(X);
    return new Offset<Coordinate2>(builder.Offset);
  }
};


}
