/*
 * Wraps a one-field FlatBuffers table carrying a 32-bit unsigned blueprint ID, with GetRoot for
 * reading a buffer whose root is this table and Create or Start/Add/End for writing one.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ProductState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ProductState GetRootAsProductState(ByteBuffer _bb) { return GetRootAsProductState(_bb, new ProductState()); }
  public static ProductState GetRootAsProductState(ByteBuffer _bb, ProductState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ProductState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// An absent field and a stored 0 cannot be told apart here: both read as 0.
  /// </summary>
  public uint BlueprintID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }

  public static Offset<ProductState> CreateProductState(FlatBufferBuilder builder,
      uint blueprintID = 0) {
    builder.StartObject(1);
    ProductState.AddBlueprintID(builder, blueprintID);
    return ProductState.EndProductState(builder);
  }

  public static void StartProductState(FlatBufferBuilder builder) { builder.StartObject(1); }
  /// <summary>
  /// AddUint skips the field when the ID equals the default 0, so ID 0 takes no space in the table.
  /// </summary>
  public static void AddBlueprintID(FlatBufferBuilder builder, uint blueprintID) { builder.AddUint(0, blueprintID, 0); }
  public static Offset<ProductState> EndProductState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ProductState>(o);
  }
}


}
