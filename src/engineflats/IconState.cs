namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct IconState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static IconState GetRootAsIconState(ByteBuffer _bb) { return GetRootAsIconState(_bb, new IconState()); }
  public static IconState GetRootAsIconState(ByteBuffer _bb, IconState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public IconState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public string IconAssetID { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetIconAssetIDBytes() { return __p.__vector_as_span<byte>(4); }
#else
  public ArraySegment<byte>? GetIconAssetIDBytes() { return __p.__vector_as_arraysegment(4); }
#endif
  public byte[] GetIconAssetIDArray() { return __p.__vector_as_array<byte>(4); }

  public static Offset<IconState> CreateIconState(FlatBufferBuilder builder,
      StringOffset iconAssetIDOffset = default(StringOffset)) {
    builder.StartObject(1);
    IconState.AddIconAssetID(builder, iconAssetIDOffset);
    return IconState.EndIconState(builder);
  }

  public static void StartIconState(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddIconAssetID(FlatBufferBuilder builder, StringOffset iconAssetIDOffset) { builder.AddOffset(0, iconAssetIDOffset.Value, 0); }
  public static Offset<IconState> EndIconState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<IconState>(o);
  }
};


}
