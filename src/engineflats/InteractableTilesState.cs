/*
 * Lists interactable tiles as a vector of 4-byte Coordinate2 structs inside a one-field
 * FlatBuffers table. Writers build the vector between StartInteractabletilesVector and
 * builder.EndVector. They then pass its offset to CreateInteractableTilesState, or to
 * AddInteractabletiles between Start and End.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct InteractableTilesState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static InteractableTilesState GetRootAsInteractableTilesState(ByteBuffer _bb) { return GetRootAsInteractableTilesState(_bb, new InteractableTilesState()); }
  public static InteractableTilesState GetRootAsInteractableTilesState(ByteBuffer _bb, InteractableTilesState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public InteractableTilesState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Element j is read in place at the vector base plus j times 4, so j = 5 is at base + 20. Valid
  /// j runs from 0 to InteractabletilesLength minus 1. Null is returned only when the vector is
  /// absent.
  /// </summary>
  public Coordinate2? Interactabletiles(int j) { int o = __p.__offset(4); return o != 0 ? (Coordinate2?)(new Coordinate2()).__assign(__p.__vector(o) + j * 4, __p.bb) : null; }
  public int InteractabletilesLength { get { int o = __p.__offset(4); return o != 0 ? __p.__vector_len(o) : 0; } }

  public static Offset<InteractableTilesState> CreateInteractableTilesState(FlatBufferBuilder builder,
      VectorOffset interactabletilesOffset = default(VectorOffset)) {
    builder.StartObject(1);
    InteractableTilesState.AddInteractabletiles(builder, interactabletilesOffset);
    return InteractableTilesState.EndInteractableTilesState(builder);
  }

  public static void StartInteractableTilesState(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddInteractabletiles(FlatBufferBuilder builder, VectorOffset interactabletilesOffset) { builder.AddOffset(0, interactabletilesOffset.Value, 0); }
  /// <summary>
  /// Elements are 4 bytes with 2-byte alignment and are pushed in reverse order, so element 0 is
  /// written last.
  /// </summary>
  public static void StartInteractabletilesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 2); }
  public static Offset<InteractableTilesState> EndInteractableTilesState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<InteractableTilesState>(o);
  }
};


}
