/*
 * Reads and builds a FlatBuffers table with one optional Coordinate2 target: readers take the root
 * from a buffer and read Target, and writers call Start, AddTarget and End in that order on one
 * builder.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct WalkToPositionMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static WalkToPositionMessage GetRootAsWalkToPositionMessage(ByteBuffer _bb) { return GetRootAsWalkToPositionMessage(_bb, new WalkToPositionMessage()); }
  /// <summary>
  /// The first four bytes at Position hold the table's offset from Position, so the table starts at
  /// that value plus Position.
  /// </summary>
  public static WalkToPositionMessage GetRootAsWalkToPositionMessage(ByteBuffer _bb, WalkToPositionMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public WalkToPositionMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// A zero field offset means the target was never written, which gives null.
  /// </summary>
  public Coordinate2? Target { get { int o = __p.__offset(4); return o != 0 ? (Coordinate2?)(new Coordinate2()).__assign(o + __p.bb_pos, __p.bb) : null; } }

  public static void StartWalkToPositionMessage(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddTarget(FlatBufferBuilder builder, Offset<Coordinate2> targetOffset) { builder.AddStruct(0, targetOffset.Value, 0); }
  public static Offset<WalkToPositionMessage> EndWalkToPositionMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<WalkToPositionMessage>(o);
  }
};


}
