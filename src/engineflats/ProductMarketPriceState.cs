/*
 * Holds two floats in a FlatBuffers table, read from the shared ByteBuffer on each property
 * access. Building goes Start, then the Add calls, then End, all on one builder with no other
 * table or vector open in between; CreateProductMarketPriceState does that in one call.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ProductMarketPriceState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ProductMarketPriceState GetRootAsProductMarketPriceState(ByteBuffer _bb) { return GetRootAsProductMarketPriceState(_bb, new ProductMarketPriceState()); }
  public static ProductMarketPriceState GetRootAsProductMarketPriceState(ByteBuffer _bb, ProductMarketPriceState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ProductMarketPriceState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public float PriceFactor { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  /// <summary>
  /// Slot 6 is field index 1, since slots run 4 + 2 × index; an absent field reads as 0.0f.
  /// </summary>
  public float MarketRating { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }

  public static Offset<ProductMarketPriceState> CreateProductMarketPriceState(FlatBufferBuilder builder,
      float priceFactor = 0.0f,
      float marketRating = 0.0f) {
    builder.StartObject(2);
    // Where each field lands is set by its slot index, not by this call order, so adding
    // MarketRating first leaves slot lookups unchanged.
    ProductMarketPriceState.AddMarketRating(builder, marketRating);
    ProductMarketPriceState.AddPriceFactor(builder, priceFactor);
    return ProductMarketPriceState.EndProductMarketPriceState(builder);
  }

  public static void StartProductMarketPriceState(FlatBufferBuilder builder) { builder.StartObject(2); }
  /// <summary>
  /// A float equal to 0.0 is omitted, so a price factor of exactly zero takes no bytes and still
  /// reads back as 0.
  /// </summary>
  public static void AddPriceFactor(FlatBufferBuilder builder, float priceFactor) { builder.AddFloat(0, priceFactor, 0.0); }
  public static void AddMarketRating(FlatBufferBuilder builder, float marketRating) { builder.AddFloat(1, marketRating, 0.0); }
  public static Offset<ProductMarketPriceState> EndProductMarketPriceState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ProductMarketPriceState>(o);
  }
}


}
