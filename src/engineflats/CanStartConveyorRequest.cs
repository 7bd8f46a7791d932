/*
 * Reads and writes a FlatBuffers table whose only field is a Coordinate2 position. To build one,
 * call StartCanStartConveyorRequest, then AddPosition, then EndCanStartConveyorRequest, all on the
 * same builder.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct CanStartConveyorRequest : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static CanStartConveyorRequest GetRootAsCanStartConveyorRequest(ByteBuffer _bb) { return GetRootAsCanStartConveyorRequest(_bb, new CanStartConveyorRequest()); }
  /// <summary>
  /// The root int is an offset relative to the buffer's current Position, so the table's absolute
  /// index is that offset plus Position.
  /// </summary>
  public static CanStartConveyorRequest GetRootAsCanStartConveyorRequest(ByteBuffer _bb, CanStartConveyorRequest obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public CanStartConveyorRequest __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// A null result means the sender left Position out; callers have to handle that case.
  /// </summary>
  public Coordinate2? Position { get { int o = __p.__offset(4); return o != 0 ? (Coordinate2?)(new Coordinate2()).__assign(o + __p.bb_pos, __p.bb) : null; } }

  /// <summary>
  /// One vtable slot is reserved, and it matches slot 0, the one used by AddPosition.
  /// </summary>
  public static void StartCanStartConveyorRequest(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddPosition(FlatBufferBuilder builder, Offset<Coordinate2> positionOffset) { builder.AddStruct(0, positionOffset.Value, 0); }
  public static Offset<CanStartConveyorRequest> EndCanStartConveyorRequest(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<CanStartConveyorRequest>(o);
  }
}


}
