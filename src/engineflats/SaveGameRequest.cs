namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct SaveGameRequest : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static SaveGameRequest GetRootAsSaveGameRequest(ByteBuffer _bb) { return GetRootAsSaveGameRequest(_bb, new SaveGameRequest()); }
  public static SaveGameRequest GetRootAsSaveGameRequest(ByteBuffer _bb, SaveGameRequest obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public SaveGameRequest __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public string SaveFile { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetSaveFileBytes() { return __p.__vector_as_span<byte>(4); }
#else
  public ArraySegment<byte>? GetSaveFileBytes() { return __p.__vector_as_arraysegment(4); }
#endif
  public byte[] GetSaveFileArray() { return __p.__vector_as_array<byte>(4); }

  public static Offset<SaveGameRequest> CreateSaveGameRequest(FlatBufferBuilder builder,
      StringOffset saveFileOffset = default(StringOffset)) {
    builder.StartObject(1);
    SaveGameRequest.AddSaveFile(builder, saveFileOffset);
    return SaveGameRequest.EndSaveGameRequest(builder);
  }

  public static void StartSaveGameRequest(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddSaveFile(FlatBufferBuilder builder, StringOffset saveFileOffset) { builder.AddOffset(0, saveFileOffset.Value, 0); }
  public static Offset<SaveGameRequest> EndSaveGameRequest(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<SaveGameRequest>(o);
  }
};


}
