/*
 * Stores a path as a table holding one vector of Coordinate2 corner points. The vector has to be
 * completed in the builder, with points pushed last to first, before StartConveyorPathState; its
 * offset is then added as field 0.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ConveyorPathState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ConveyorPathState GetRootAsConveyorPathState(ByteBuffer _bb) { return GetRootAsConveyorPathState(_bb, new ConveyorPathState()); }
  public static ConveyorPathState GetRootAsConveyorPathState(ByteBuffer _bb, ConveyorPathState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ConveyorPathState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Each Coordinate2 takes 4 bytes, so corner j is at vector start + j × 4. The index is not
  /// checked against CornerCoordinatesLength, and null only signals a missing vector.
  /// </summary>
  public Coordinate2? CornerCoordinates(int j) { int o = __p.__offset(4); return o != 0 ? (Coordinate2?)(new Coordinate2()).__assign(__p.__vector(o) + j * 4, __p.bb) : null; }
  /// <summary>
  /// An absent vector yields length 0, the same as an empty one.
  /// </summary>
  public int CornerCoordinatesLength { get { int o = __p.__offset(4); return o != 0 ? __p.__vector_len(o) : 0; } }

  public static Offset<ConveyorPathState> CreateConveyorPathState(FlatBufferBuilder builder,
      VectorOffset cornerCoordinatesOffset = default(VectorOffset)) {
    builder.StartObject(1);
    ConveyorPathState.AddCornerCoordinates(builder, cornerCoordinatesOffset);
    return ConveyorPathState.EndConveyorPathState(builder);
  }

  public static void StartConveyorPathState(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddCornerCoordinates(FlatBufferBuilder builder, VectorOffset cornerCoordinatesOffset) { builder.AddOffset(0, cornerCoordinatesOffset.Value, 0); }
  /// <summary>
  /// Size 4 with alignment 2 follows the Prep(2, 4) of Coordinate2.
  /// </summary>
  public static void StartCornerCoordinatesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 2); }
  public static Offset<ConveyorPathState> EndConveyorPathState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ConveyorPathState>(o);
  }
}


}
