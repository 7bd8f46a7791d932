/*
 * Wraps a one-field FlatBuffers table holding a ushort material id; BuyPlaceState stores these
 * tables as a vector of offsets. CreateBuyOrderEntry runs Start, AddMaterial and End, and must be
 * called while no other object is open on the builder.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct BuyOrderEntry : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static BuyOrderEntry GetRootAsBuyOrderEntry(ByteBuffer _bb) { return GetRootAsBuyOrderEntry(_bb, new BuyOrderEntry()); }
  public static BuyOrderEntry GetRootAsBuyOrderEntry(ByteBuffer _bb, BuyOrderEntry obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public BuyOrderEntry __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// AddMaterial never writes a material of 0, so readers cannot tell it from an entry with no
  /// material.
  /// </summary>
  public ushort Material { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }

  public static Offset<BuyOrderEntry> CreateBuyOrderEntry(FlatBufferBuilder builder,
      ushort material = 0) {
    builder.StartObject(1);
    BuyOrderEntry.AddMaterial(builder, material);
    return BuyOrderEntry.EndBuyOrderEntry(builder);
  }

  public static void StartBuyOrderEntry(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddMaterial(FlatBufferBuilder builder, ushort material) { builder.AddUshort(0, material, 0); }
  public static Offset<BuyOrderEntry> EndBuyOrderEntry(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<BuyOrderEntry>(o);
  }
}


}
