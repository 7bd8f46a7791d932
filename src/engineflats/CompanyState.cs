namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct CompanyState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static CompanyState GetRootAsCompanyState(ByteBuffer _bb) { return GetRootAsCompanyState(_bb, new CompanyState()); }
  public static CompanyState GetRootAsCompanyState(ByteBuffer _bb, CompanyState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public CompanyState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public string Name { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetNameBytes() { return __p.__vector_as_span<byte>(4); }
#else
  public ArraySegment<byte>? GetNameBytes() { return __p.__vector_as_arraysegment(4); }
#endif
  public byte[] GetNameArray() { return __p.__vector_as_array<byte>(4); }
  public byte Logo { get { int o = __p.__offset(6); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }
  public byte LogoBGShape { get { int o = __p.__offset(8); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }
  public byte LogoColor { get { int o = __p.__offset(10); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }
  public byte LogoBGColor { get { int o = __p.__offset(12); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }
  public byte TextColor { get { int o = __p.__offset(14); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }

  public static Offset<CompanyState> CreateCompanyState(FlatBufferBuilder builder,
      StringOffset nameOffset = default(StringOffset),
      byte logo = 0,
      byte logoBGShape = 0,
      byte logoColor = 0,
      byte logoBGColor = 0,
      byte textColor = 0) {
    builder.StartObject(6);
    CompanyState.AddName(builder, nameOffset);
    CompanyState.AddTextColor(builder, textColor);
    CompanyState.AddLogoBGColor(builder, logoBGColor);
    CompanyState.AddLogoColor(builder, logoColor);
    CompanyState.AddLogoBGShape(builder, logoBGShape);
    CompanyState.AddLogo(builder, logo);
    return CompanyState.EndCompanyState(builder);
  }

  public static void StartCompanyState(FlatBufferBuilder builder) { builder.StartObject(6); }
  public static void AddName(FlatBufferBuilder builder, StringOffset nameOffset) { builder.AddOffset(0, nameOffset.Value, 0); }
  public static void AddLogo(FlatBufferBuilder builder, byte logo) { builder.AddByte(1, logo, 0); }
  public static void AddLogoBGShape(FlatBufferBuilder builder, byte logoBGShape) { builder.AddByte(2, logoBGShape, 0); }
  public static void AddLogoColor(FlatBufferBuilder builder, byte logoColor) { builder.AddByte(3, logoColor, 0); }
  public static void AddLogoBGColor(FlatBufferBuilder builder, byte logoBGColor) { builder.AddByte(4, logoBGColor, 0); }
  public static void AddTextColor(FlatBufferBuilder builder, byte textColor) { builder.AddByte(5, textColor, 0); }
  public static Offset<CompanyState> EndCompanyState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<CompanyState>(o);
  }
}


}
