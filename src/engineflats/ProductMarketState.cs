/*
 * Stores four scalar market figures for a product in a FlatBuffers table. Getters find each field
 * through the table's vtable and fall back to zero when it was left out, and the static builders
 * write the same four slots, so a table written here reads back with the same values. Any field
 * whose value is zero is not stored at all.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ProductMarketState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ProductMarketState GetRootAsProductMarketState(ByteBuffer _bb) { return GetRootAsProductMarketState(_bb, new ProductMarketState()); }
  public static ProductMarketState GetRootAsProductMarketState(ByteBuffer _bb, ProductMarketState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ProductMarketState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Unsigned 16-bit, so the range is 0 to 65535.
  /// </summary>
  public ushort TotalUnitsSold { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }
  public uint TotalRevenue { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  public float ReleaseTime { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  /// <summary>
  /// Byte field at slot 10, which is field index 3; range 0 to 255.
  /// </summary>
  public byte MarketShare { get { int o = __p.__offset(10); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }

  public static Offset<ProductMarketState> CreateProductMarketState(FlatBufferBuilder builder,
      ushort totalUnitsSold = 0,
      uint totalRevenue = 0,
      float releaseTime = 0.0f,
      byte marketShare = 0) {
    builder.StartObject(4);
    // Fields go in widest first, the two 4-byte values, then the 2-byte one, then the byte, so the
    // builder needs less alignment padding between them.
    ProductMarketState.AddReleaseTime(builder, releaseTime);
    ProductMarketState.AddTotalRevenue(builder, totalRevenue);
    ProductMarketState.AddTotalUnitsSold(builder, totalUnitsSold);
    ProductMarketState.AddMarketShare(builder, marketShare);
    return ProductMarketState.EndProductMarketState(builder);
  }

  public static void StartProductMarketState(FlatBufferBuilder builder) { builder.StartObject(4); }
  public static void AddTotalUnitsSold(FlatBufferBuilder builder, ushort totalUnitsSold) { builder.AddUshort(0, totalUnitsSold, 0); }
  public static void AddTotalRevenue(FlatBufferBuilder builder, uint totalRevenue) { builder.AddUint(1, totalRevenue, 0); }
  public static void AddReleaseTime(FlatBufferBuilder builder, float releaseTime) { builder.AddFloat(2, releaseTime, 0.0); }
  public static void AddMarketShare(FlatBufferBuilder builder, byte marketShare) { builder.AddByte(3, marketShare, 0); }
  public static Offset<ProductMarketState> EndProductMarketState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ProductMarketState>(o);
  }
}


}
