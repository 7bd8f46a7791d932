/*
 * Reads and writes a FlatBuffers table that pairs an inline Coordinate2 position with a rotation
 * byte. There is no Create shortcut because the position struct has to be written into the builder
 * while the table is open.
 */
namespace engineflats
{

using global::System;
using global::System.Collections.Generic;
using global::FlatBuffers;

public struct TileTransformState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static TileTransformState GetRootAsTileTransformState(ByteBuffer _bb) { return GetRootAsTileTransformState(_bb, new TileTransformState()); }
  public static TileTransformState GetRootAsTileTransformState(ByteBuffer _bb, TileTransformState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public TileTransformState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// The struct comes back as a view over the same buffer at the field's address. Null means the
  /// field was never written.
  /// </summary>
  public Coordinate2? Position { get { int o = __p.__offset(4); return o != 0 ? (Coordinate2?)(new Coordinate2()).__assign(o + __p.bb_pos, __p.bb) : null; } }
  public byte Rotation { get { int o = __p.__offset(6); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }

  public static void StartTileTransformState(FlatBufferBuilder builder) { builder.StartObject(2); }
  /// <summary>
  /// Coordinate2 must be serialized right before this call and after StartTileTransformState, so
  /// that its offset is the builder's current position.
  /// </summary>
  public static void AddPosition(FlatBufferBuilder builder, Offset<Coordinate2> positionOffset) { builder.AddStruct(0, positionOffset.Value, 0); }
  public static void AddRotation(FlatBufferBuilder builder, byte rotation) { builder.AddByte(1, rotation, 0); }
  public static Offset<TileTransformState> EndTileTransformState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<TileTransformState>(o);
  }
};


}
