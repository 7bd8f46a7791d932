/*
 * Holds two optional 16-bit values, NextProduct and DiscoveryPoints, in a two-field table. The
 * table can be built in one call with CreateMarketDiscoveryState or with the Start, Add and End
 * methods.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct MarketDiscoveryState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static MarketDiscoveryState GetRootAsMarketDiscoveryState(ByteBuffer _bb) { return GetRootAsMarketDiscoveryState(_bb, new MarketDiscoveryState()); }
  public static MarketDiscoveryState GetRootAsMarketDiscoveryState(ByteBuffer _bb, MarketDiscoveryState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public MarketDiscoveryState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Both getters return 0 when the vtable has no entry for their field. A stored 0 reads the same
  /// way, because AddUshort leaves out values equal to the default of 0.
  /// </summary>
  public ushort NextProduct { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }
  public ushort DiscoveryPoints { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }

  public static Offset<MarketDiscoveryState> CreateMarketDiscoveryState(FlatBufferBuilder builder,
      ushort nextProduct = 0,
      ushort discoveryPoints = 0) {
    builder.StartObject(2);
    // Adding DiscoveryPoints before NextProduct does not affect reading, since the vtable records
    // each field by its slot number and not by the order of the Add calls.
    MarketDiscoveryState.AddDiscoveryPoints(builder, discoveryPoints);
    MarketDiscoveryState.AddNextProduct(builder, nextProduct);
    return MarketDiscoveryState.EndMarketDiscoveryState(builder);
  }

  public static void StartMarketDiscoveryState(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddNextProduct(FlatBufferBuilder builder, ushort nextProduct) { builder.AddUshort(0, nextProduct, 0); }
  public static void AddDiscoveryPoints(FlatBufferBuilder builder, ushort discoveryPoints) { builder.AddUshort(1, discoveryPoints, 0); }
  public static Offset<MarketDiscoveryState> EndMarketDiscoveryState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<MarketDiscoveryState>(o);
  }
}


}
