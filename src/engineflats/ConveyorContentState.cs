/*
 * Wraps a list of ConveyorContentItem structs in a one-field table. Writers build the contents
 * vector with StartContentsVector, push items last to first, end it, and only then start the table
 * and add its offset. Readers walk the items by index up to ContentsLength.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ConveyorContentState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ConveyorContentState GetRootAsConveyorContentState(ByteBuffer _bb) { return GetRootAsConveyorContentState(_bb, new ConveyorContentState()); }
  public static ConveyorContentState GetRootAsConveyorContentState(ByteBuffer _bb, ConveyorContentState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ConveyorContentState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Items are 12 bytes apiece, so item j begins j × 12 bytes into the vector; null means no vector
  /// was written, not that j is out of range.
  /// </summary>
  public ConveyorContentItem? Contents(int j) { int o = __p.__offset(4); return o != 0 ? (ConveyorContentItem?)(new ConveyorContentItem()).__assign(__p.__vector(o) + j * 12, __p.bb) : null; }
  public int ContentsLength { get { int o = __p.__offset(4); return o != 0 ? __p.__vector_len(o) : 0; } }

  public static Offset<ConveyorContentState> CreateConveyorContentState(FlatBufferBuilder builder,
      VectorOffset contentsOffset = default(VectorOffset)) {
    builder.StartObject(1);
    ConveyorContentState.AddContents(builder, contentsOffset);
    return ConveyorContentState.EndConveyorContentState(builder);
  }

  public static void StartConveyorContentState(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddContents(FlatBufferBuilder builder, VectorOffset contentsOffset) { builder.AddOffset(0, contentsOffset.Value, 0); }
  /// <summary>
  /// Element size 12 and alignment 4 must match the Prep(4, 12) layout of ConveyorContentItem.
  /// </summary>
  public static void StartContentsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(12, numElems, 4); }
  public static Offset<ConveyorContentState> EndConveyorContentState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ConveyorContentState>(o);
  }
}


}
