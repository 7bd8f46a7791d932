namespace engineflats
{

using global::System;
using global::System.Collections.Generic;
using global::FlatBuffers;

public struct StoragePreviewState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static StoragePreviewState GetRootAsStoragePreviewState(ByteBuffer _bb) { return GetRootAsStoragePreviewState(_bb, new StoragePreviewState()); }
  public static StoragePreviewState GetRootAsStoragePreviewState(ByteBuffer _bb, StoragePreviewState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public StoragePreviewState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public string ModelAssetID { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetModelAssetIDBytes() { return __p.__vector_as_span<byte>(4, 1); }
#else
  public ArraySegment<byte>? GetModelAssetIDBytes() { return __p.__vector_as_arraysegment(4); }
#endif
  public byte[] GetModelAssetIDArray() { return __p.__vector_as_array<byte>(4); }

  public static Offset<StoragePreviewState> CreateStoragePreviewState(FlatBufferBuilder builder,
      StringOffset modelAssetIDOffset = default(StringOffset)) {
    builder.StartObject(1);
    StoragePreviewState.AddModelAssetID(builder, modelAssetIDOffset);
    return StoragePreviewState.EndStoragePreviewState(builder);
  }

  public static void StartStoragePreviewState(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddModelAssetID(FlatBufferBuilder builder, StringOffset modelAssetIDOffset) { builder.AddOffset(0, modelAssetIDOffset.Value, 0); }
  public static Offset<StoragePreviewState> EndStoragePreviewState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<StoragePreviewState>(o);
  }
};


}
