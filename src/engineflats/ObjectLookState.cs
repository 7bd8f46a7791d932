namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ObjectLookState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ObjectLookState GetRootAsObjectLookState(ByteBuffer _bb) { return GetRootAsObjectLookState(_bb, new ObjectLookState()); }
  public static ObjectLookState GetRootAsObjectLookState(ByteBuffer _bb, ObjectLookState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ObjectLookState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public string ModelAssetID { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetModelAssetIDBytes() { return __p.__vector_as_span<byte>(4); }
#else
  public ArraySegment<byte>? GetModelAssetIDBytes() { return __p.__vector_as_arraysegment(4); }
#endif
  public byte[] GetModelAssetIDArray() { return __p.__vector_as_array<byte>(4); }
  public bool Visible { get { int o = __p.__offset(6); return o != 0 ? 0!=__p.bb.Get(o + __p.bb_pos) : false; } }

  public static Offset<ObjectLookState> CreateObjectLookState(FlatBufferBuilder builder,
      StringOffset modelAssetIDOffset = default(StringOffset),
      bool visible = false) {
    builder.StartObject(2);
    ObjectLookState.AddModelAssetID(builder, modelAssetIDOffset);
    ObjectLookState.AddVisible(builder, visible);
    return ObjectLookState.EndObjectLookState(builder);
  }

  public static void StartObjectLookState(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddModelAssetID(FlatBufferBuilder builder, StringOffset modelAssetIDOffset) { builder.AddOffset(0, modelAssetIDOffset.Value, 0); }
  public static void AddVisible(FlatBufferBuilder builder, bool visible) { builder.AddBool(1, visible, false); }
  public static Offset<ObjectLookState> EndObjectLookState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ObjectLookState>(o);
  }
};


}
