namespace engineflats
{

using global::System;
using global::System.Collections.Generic;
using global::FlatBuffers;

public struct TextIconState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static TextIconState GetRootAsTextIconState(ByteBuffer _bb) { return GetRootAsTextIconState(_bb, new TextIconState()); }
  public static TextIconState GetRootAsTextIconState(ByteBuffer _bb, TextIconState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public TextIconState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public string SpriteSheetAssetID { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetSpriteSheetAssetIDBytes() { return __p.__vector_as_span<byte>(4, 1); }
#else
  public ArraySegment<byte>? GetSpriteSheetAssetIDBytes() { return __p.__vector_as_arraysegment(4); }
#endif
  public byte[] GetSpriteSheetAssetIDArray() { return __p.__vector_as_array<byte>(4); }
  public string SpriteSheetEntry { get { int o = __p.__offset(6); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetSpriteSheetEntryBytes() { return __p.__vector_as_span<byte>(6, 1); }
#else
  public ArraySegment<byte>? GetSpriteSheetEntryBytes() { return __p.__vector_as_arraysegment(6); }
#endif
  public byte[] GetSpriteSheetEntryArray() { return __p.__vector_as_array<byte>(6); }

  public static Offset<TextIconState> CreateTextIconState(FlatBufferBuilder builder,
      StringOffset spriteSheetAssetIDOffset = default(StringOffset),
      StringOffset spriteSheetEntryOffset = default(StringOffset)) {
    builder.StartObject(2);
    TextIconState.AddSpriteSheetEntry(builder, spriteSheetEntryOffset);
    TextIconState.AddSpriteSheetAssetID(builder, spriteSheetAssetIDOffset);
    return TextIconState.EndTextIconState(builder);
  }

  public static void StartTextIconState(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddSpriteSheetAssetID(FlatBufferBuilder builder, StringOffset spriteSheetAssetIDOffset) { builder.AddOffset(0, spriteSheetAssetIDOffset.Value, 0); }
  public static void AddSpriteSheetEntry(FlatBufferBuilder builder, StringOffset spriteSheetEntryOffset) { builder.AddOffset(1, spriteSheetEntryOffset.Value, 0); }
  public static Offset<TextIconState> EndTextIconState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<TextIconState>(o);
  }
};


}
