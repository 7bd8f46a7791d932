namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct SetPlayerCharacterLookMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static SetPlayerCharacterLookMessage GetRootAsSetPlayerCharacterLookMessage(ByteBuffer _bb) { return GetRootAsSetPlayerCharacterLookMessage(_bb, new SetPlayerCharacterLookMessage()); }
  public static SetPlayerCharacterLookMessage GetRootAsSetPlayerCharacterLookMessage(ByteBuffer _bb, SetPlayerCharacterLookMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public SetPlayerCharacterLookMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public byte CharacterType { get { int o = __p.__offset(4); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }
  public ushort CharacterLookParts(int j) { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUshort(__p.__vector(o) + j * 2) : (ushort)0; }
  public int CharacterLookPartsLength { get { int o = __p.__offset(6); return o != 0 ? __p.__vector_len(o) : 0; } }
#if ENABLE_SPAN_T
  public Span<ushort> GetCharacterLookPartsBytes() { int o = __p.__offset(6); return o != 0 ? __p.__vector_as_span<ushort>(o, 2) : new Span<ushort>(); }
#else
  public ArraySegment<byte>? GetCharacterLookPartsBytes() { return __p.__vector_as_arraysegment(6); }
#endif
  public ushort[] GetCharacterLookPartsArray() { return __p.__vector_as_array<ushort>(6); }
  public byte HairColor { get { int o = __p.__offset(8); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }
  public byte SkinColor { get { int o = __p.__offset(10); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }
  public byte ColorPalette { get { int o = __p.__offset(12); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }

  public static Offset<SetPlayerCharacterLookMessage> CreateSetPlayerCharacterLookMessage(FlatBufferBuilder builder,
      byte characterType = 0,
      VectorOffset characterLookPartsOffset = default(VectorOffset),
      byte hairColor = 0,
      byte skinColor = 0,
      byte colorPalette = 0) {
    builder.StartObject(5);
    SetPlayerCharacterLookMessage.AddCharacterLookParts(builder, characterLookPartsOffset);
    SetPlayerCharacterLookMessage.AddColorPalette(builder, colorPalette);
    SetPlayerCharacterLookMessage.AddSkinColor(builder, skinColor);
    SetPlayerCharacterLookMessage.AddHairColor(builder, hairColor);
    SetPlayerCharacterLookMessage.AddCharacterType(builder, characterType);
    return SetPlayerCharacterLookMessage.EndSetPlayerCharacterLookMessage(builder);
  }

  public static void StartSetPlayerCharacterLookMessage(FlatBufferBuilder builder) { builder.StartObject(5); }
  public static void AddCharacterType(FlatBufferBuilder builder, byte characterType) { builder.AddByte(0, characterType, 0); }
  public static void AddCharacterLookParts(FlatBufferBuilder builder, VectorOffset characterLookPartsOffset) { builder.AddOffset(1, characterLookPartsOffset.Value, 0); }
  public static VectorOffset CreateCharacterLookPartsVector(FlatBufferBuilder builder, ushort[] data) { builder.StartVector(2, data.Length, 2); for (int i = data.Length - 1; i >= 0; i--) builder.AddUshort(data[i]); return builder.EndVector(); }
  public static void StartCharacterLookPartsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(2, numElems, 2); }
  public static void AddHairColor(FlatBufferBuilder builder, byte hairColor) { builder.AddByte(2, hairColor, 0); }
  public static void AddSkinColor(FlatBufferBuilder builder, byte skinColor) { builder.AddByte(3, skinColor, 0); }
  public static void AddColorPalette(FlatBufferBuilder builder, byte colorPalette) { builder.AddByte(4, colorPalette, 0); }
  public static Offset<SetPlayerCharacterLookMessage> EndSetPlayerCharacterLookMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<SetPlayerCharacterLookMessage>(o);
  }
};


}
