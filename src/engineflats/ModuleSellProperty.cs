/*
 * Pairs a 16-bit module ID with a 32-bit float price in a small table. The table is read from a
 * root offset and built with CreateModuleSellProperty or with the Start, Add and End methods.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ModuleSellProperty : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ModuleSellProperty GetRootAsModuleSellProperty(ByteBuffer _bb) { return GetRootAsModuleSellProperty(_bb, new ModuleSellProperty()); }
  public static ModuleSellProperty GetRootAsModuleSellProperty(ByteBuffer _bb, ModuleSellProperty obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ModuleSellProperty __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public ushort ModuleID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }
  /// <summary>
  /// An absent price reads as 0.0. AddPrice skips a price equal to its default of 0, so a zero
  /// price and a price that was never stored read the same.
  /// </summary>
  public float Price { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }

  public static Offset<ModuleSellProperty> CreateModuleSellProperty(FlatBufferBuilder builder,
      ushort moduleID = 0,
      float price = 0.0f) {
    builder.StartObject(2);
    // The 4-byte price is added before the 2-byte ID so that the float stays aligned with less
    // padding.
    ModuleSellProperty.AddPrice(builder, price);
    ModuleSellProperty.AddModuleID(builder, moduleID);
    return ModuleSellProperty.EndModuleSellProperty(builder);
  }

  public static void StartModuleSellProperty(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddModuleID(FlatBufferBuilder builder, ushort moduleID) { builder.AddUshort(0, moduleID, 0); }
  public static void AddPrice(FlatBufferBuilder builder, float price) { builder.AddFloat(1, price, 0.0); }
  public static Offset<ModuleSellProperty> EndModuleSellProperty(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ModuleSellProperty>(o);
  }
}


}
