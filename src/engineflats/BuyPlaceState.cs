/*
 * Keeps a list of ordered materials, each a BuyOrderEntry table, together with an order start time
 * and an arrival interval. Writers must finish every BuyOrderEntry first, then build the offset
 * vector, then start this table, because the builder allows only one open object at a time.
 * Readers index the vector through OrderedMaterials and OrderedMaterialsLength.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct BuyPlaceState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static BuyPlaceState GetRootAsBuyPlaceState(ByteBuffer _bb) { return GetRootAsBuyPlaceState(_bb, new BuyPlaceState()); }
  public static BuyPlaceState GetRootAsBuyPlaceState(ByteBuffer _bb, BuyPlaceState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public BuyPlaceState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Each vector element is a 4-byte offset to its own table, which __indirect follows. j must lie
  /// between 0 and OrderedMaterialsLength minus 1; for example, element 2 is read at the vector
  /// start plus 8. A missing vector yields null.
  /// </summary>
  public BuyOrderEntry? OrderedMaterials(int j) { int o = __p.__offset(4); return o != 0 ? (BuyOrderEntry?)(new BuyOrderEntry()).__assign(__p.__indirect(__p.__vector(o) + j * 4), __p.bb) : null; }
  public int OrderedMaterialsLength { get { int o = __p.__offset(4); return o != 0 ? __p.__vector_len(o) : 0; } }
  public float OrderStartTime { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  public float OrderArriveInterval { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }

  public static Offset<BuyPlaceState> CreateBuyPlaceState(FlatBufferBuilder builder,
      VectorOffset orderedMaterialsOffset = default(VectorOffset),
      float orderStartTime = 0.0f,
      float orderArriveInterval = 0.0f) {
    builder.StartObject(3);
    BuyPlaceState.AddOrderArriveInterval(builder, orderArriveInterval);
    BuyPlaceState.AddOrderStartTime(builder, orderStartTime);
    BuyPlaceState.AddOrderedMaterials(builder, orderedMaterialsOffset);
    return BuyPlaceState.EndBuyPlaceState(builder);
  }

  public static void StartBuyPlaceState(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddOrderedMaterials(FlatBufferBuilder builder, VectorOffset orderedMaterialsOffset) { builder.AddOffset(0, orderedMaterialsOffset.Value, 0); }
  /// <summary>
  /// Offsets are pushed from last to first because the builder grows from the back, which leaves
  /// data[0] first in the finished vector.
  /// </summary>
  public static VectorOffset CreateOrderedMaterialsVector(FlatBufferBuilder builder, Offset<BuyOrderEntry>[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
  /// <summary>
  /// After this call, add each entry offset in reverse order and close with EndVector before
  /// StartBuyPlaceState.
  /// </summary>
  public static void StartOrderedMaterialsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static void AddOrderStartTime(FlatBufferBuilder builder, float orderStartTime) { builder.AddFloat(1, orderStartTime, 0.0); }
  public static void AddOrderArriveInterval(FlatBufferBuilder builder, float orderArriveInterval) { builder.AddFloat(2, orderArriveInterval, 0.0); }
  public static Offset<BuyPlaceState> EndBuyPlaceState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<BuyPlaceState>(o);
  }
}


}
