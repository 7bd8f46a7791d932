namespace engineflats
{

using global::System;
using global::FlatBuffers;

/// <summary>
/// Three parallel vectors, one entry per savegame: file name, play time in days and save time
/// (Unix seconds).
/// </summary>
public struct SavegamesAnswer : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static SavegamesAnswer GetRootAsSavegamesAnswer(ByteBuffer _bb) { return GetRootAsSavegamesAnswer(_bb, new SavegamesAnswer()); }
  public static SavegamesAnswer GetRootAsSavegamesAnswer(ByteBuffer _bb, SavegamesAnswer obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public SavegamesAnswer __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public string Savegames(int j) { int o = __p.__offset(4); return o != 0 ? __p.__string(__p.__vector(o) + j * 4) : null; }
  public int SavegamesLength { get { int o = __p.__offset(4); return o != 0 ? __p.__vector_len(o) : 0; } }
  public float SavegamesPlaytime(int j) { int o = __p.__offset(6); return o != 0 ? __p.bb.GetFloat(__p.__vector(o) + j * 4) : (float)0.0f; }
  public int SavegamesPlaytimeLength { get { int o = __p.__offset(6); return o != 0 ? __p.__vector_len(o) : 0; } }
#if ENABLE_SPAN_T
  public Span<float> GetSavegamesPlaytimeBytes() { int o = __p.__offset(6); return o != 0 ? __p.__vector_as_span<float>(o, 4) : new Span<float>(); }
#else
  public ArraySegment<byte>? GetSavegamesPlaytimeBytes() { return __p.__vector_as_arraysegment(6); }
#endif
  public float[] GetSavegamesPlaytimeArray() { return __p.__vector_as_array<float>(6); }
  public int SavegamesSaveTime(int j) { int o = __p.__offset(8); return o != 0 ? __p.bb.GetInt(__p.__vector(o) + j * 4) : (int)0; }
  public int SavegamesSaveTimeLength { get { int o = __p.__offset(8); return o != 0 ? __p.__vector_len(o) : 0; } }
#if ENABLE_SPAN_T
  public Span<int> GetSavegamesSaveTimeBytes() { int o = __p.__offset(8); return o != 0 ? __p.__vector_as_span<int>(o, 4) : new Span<int>(); }
#else
  public ArraySegment<byte>? GetSavegamesSaveTimeBytes() { return __p.__vector_as_arraysegment(8); }
#endif
  public int[] GetSavegamesSaveTimeArray() { return __p.__vector_as_array<int>(8); }

  public static Offset<SavegamesAnswer> CreateSavegamesAnswer(FlatBufferBuilder builder,
      VectorOffset savegamesOffset = default(VectorOffset),
      VectorOffset savegamesPlaytimeOffset = default(VectorOffset),
      VectorOffset savegamesSaveTimeOffset = default(VectorOffset)) {
    builder.StartObject(3);
    SavegamesAnswer.AddSavegamesSaveTime(builder, savegamesSaveTimeOffset);
    SavegamesAnswer.AddSavegamesPlaytime(builder, savegamesPlaytimeOffset);
    SavegamesAnswer.AddSavegames(builder, savegamesOffset);
    return SavegamesAnswer.EndSavegamesAnswer(builder);
  }

  public static void StartSavegamesAnswer(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddSavegames(FlatBufferBuilder builder, VectorOffset savegamesOffset) { builder.AddOffset(0, savegamesOffset.Value, 0); }
  public static VectorOffset CreateSavegamesVector(FlatBufferBuilder builder, StringOffset[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
  public static void StartSavegamesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static void AddSavegamesPlaytime(FlatBufferBuilder builder, VectorOffset savegamesPlaytimeOffset) { builder.AddOffset(1, savegamesPlaytimeOffset.Value, 0); }
  public static VectorOffset CreateSavegamesPlaytimeVector(FlatBufferBuilder builder, float[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddFloat(data[i]); return builder.EndVector(); }
  public static void StartSavegamesPlaytimeVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static void AddSavegamesSaveTime(FlatBufferBuilder builder, VectorOffset savegamesSaveTimeOffset) { builder.AddOffset(2, savegamesSaveTimeOffset.Value, 0); }
  public static VectorOffset CreateSavegamesSaveTimeVector(FlatBufferBuilder builder, int[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddInt(data[i]); return builder.EndVector(); }
  public static void StartSavegamesSaveTimeVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static Offset<SavegamesAnswer> EndSavegamesAnswer(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<SavegamesAnswer>(o);
  }
};


}
