namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct CharacterLookState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static CharacterLookState GetRootAsCharacterLookState(ByteBuffer _bb) { return GetRootAsCharacterLookState(_bb, new CharacterLookState()); }
  public static CharacterLookState GetRootAsCharacterLookState(ByteBuffer _bb, CharacterLookState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public CharacterLookState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public byte CharacterType { get { int o = __p.__offset(4); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }
  public ushort CharacterLookParts(int j) { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUshort(__p.__vector(o) + j * 2) : (ushort)0; }
  public int CharacterLookPartsLength { get { int o = __p.__offset(6); return o != 0 ? __p.__vector_len(o) : 0; } }
#if ENABLE_SPAN_T
  public Span<ushort> GetCharacterLookPartsBytes() { int o = __p.__offset(6); return o != 0 ? __p.__vector_as_span<ushort>(6, 2) : new Span<ushort>(); }
#else
  public ArraySegment<byte>? GetCharacterLookPartsBytes() { return __p.__vector_as_arraysegment(6); }
#endif
  public ushort[] GetCharacterLookPartsArray() { return __p.__vector_as_array<ushort>(6); }
  public byte SkinColor { get { int o = __p.__offset(8); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }
  public byte HairColor { get { int o = __p.__offset(10); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }
  public byte ColorPalette { get { int o = __p.__offset(12); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }
  public bool Visible { get { int o = __p.__offset(14); return o != 0 ? 0!=__p.bb.Get(o + __p.bb_pos) : false; } }

  public static Offset<CharacterLookState> CreateCharacterLookState(FlatBufferBuilder builder,
      byte characterType = 0,
      VectorOffset characterLookPartsOffset = default(VectorOffset),
      byte skinColor = 0,
      byte hairColor = 0,
      byte colorPalette = 0,
      bool visible = false) {
    builder.StartObject(6);
    CharacterLookState.AddCharacterLookParts(builder, characterLookPartsOffset);
    CharacterLookState.AddVisible(builder, visible);
    CharacterLookState.AddColorPalette(builder, colorPalette);
    CharacterLookState.AddHairColor(builder, hairColor);
    CharacterLookState.AddSkinColor(builder, skinColor);
    CharacterLookState.AddCharacterType(builder, characterType);
    return CharacterLookState.EndCharacterLookState(builder);
  }

  public static void StartCharacterLookState(FlatBufferBuilder builder) { builder.StartObject(6); }
  public static void AddCharacterType(FlatBufferBuilder builder, byte characterType) { builder.AddByte(0, characterType, 0); }
  public static void AddCharacterLookParts(FlatBufferBuilder builder, VectorOffset characterLookPartsOffset) { builder.AddOffset(1, characterLookPartsOffset.Value, 0); }
  public static VectorOffset CreateCharacterLookPartsVector(FlatBufferBuilder builder, ushort[] data) { builder.StartVector(2, data.Length, 2); for (int i = data.Length - 1; i >= 0; i--) builder.AddUshort(data[i]); return builder.EndVector(); }
  public static VectorOffset CreateCharacterLookPartsVectorBlock(FlatBufferBuilder builder, ushort[] data) { builder.StartVector(2, data.Length, 2); builder.Add(data); return builder.EndVector(); }
  public static void StartCharacterLookPartsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(2, numElems, 2); }
  public static void AddSkinColor(FlatBufferBuilder builder, byte skinColor) { builder.AddByte(2, skinColor, 0); }
  public static void AddHairColor(FlatBufferBuilder builder, byte hairColor) { builder.AddByte(3, hairColor, 0); }
  public static void AddColorPalette(FlatBufferBuilder builder, byte colorPalette) { builder.AddByte(4, colorPalette, 0); }
  public static void AddVisible(FlatBufferBuilder builder, bool visible) { builder.AddBool(5, visible, false); }
  public static Offset<CharacterLookState> EndCharacterLookState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<CharacterLookState>(o);
  }
}


}
