namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct NotificationState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static NotificationState GetRootAsNotificationState(ByteBuffer _bb) { return GetRootAsNotificationState(_bb, new NotificationState()); }
  public static NotificationState GetRootAsNotificationState(ByteBuffer _bb, NotificationState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public NotificationState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public string StringIdentifier { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetStringIdentifierBytes() { return __p.__vector_as_span<byte>(4); }
#else
  public ArraySegment<byte>? GetStringIdentifierBytes() { return __p.__vector_as_arraysegment(4); }
#endif
  public byte[] GetStringIdentifierArray() { return __p.__vector_as_array<byte>(4); }
  public string ReplacementParameters(int j) { int o = __p.__offset(6); return o != 0 ? __p.__string(__p.__vector(o) + j * 4) : null; }
  public int ReplacementParametersLength { get { int o = __p.__offset(6); return o != 0 ? __p.__vector_len(o) : 0; } }
  public NotificationType Type { get { int o = __p.__offset(8); return o != 0 ? (NotificationType)__p.bb.Get(o + __p.bb_pos) : NotificationType.None; } }
  public string Icon { get { int o = __p.__offset(10); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetIconBytes() { return __p.__vector_as_span<byte>(10); }
#else
  public ArraySegment<byte>? GetIconBytes() { return __p.__vector_as_arraysegment(10); }
#endif
  public byte[] GetIconArray() { return __p.__vector_as_array<byte>(10); }
  public uint IdParameter { get { int o = __p.__offset(12); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  public NotificationFlags Flags { get { int o = __p.__offset(14); return o != 0 ? (NotificationFlags)__p.bb.Get(o + __p.bb_pos) : NotificationFlags.None; } }
  public float Time { get { int o = __p.__offset(16); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }

  public static Offset<NotificationState> CreateNotificationState(FlatBufferBuilder builder,
      StringOffset stringIdentifierOffset = default(StringOffset),
      VectorOffset replacementParametersOffset = default(VectorOffset),
      NotificationType type = NotificationType.None,
      StringOffset iconOffset = default(StringOffset),
      uint idParameter = 0,
      NotificationFlags flags = NotificationFlags.None,
      float time = 0.0f) {
    builder.StartObject(7);
    NotificationState.AddTime(builder, time);
    NotificationState.AddIdParameter(builder, idParameter);
    NotificationState.AddIcon(builder, iconOffset);
    NotificationState.AddReplacementParameters(builder, replacementParametersOffset);
    NotificationState.AddStringIdentifier(builder, stringIdentifierOffset);
    NotificationState.AddFlags(builder, flags);
    NotificationState.AddType(builder, type);
    return NotificationState.EndNotificationState(builder);
  }

  public static void StartNotificationState(FlatBufferBuilder builder) { builder.StartObject(7); }
  public static void AddStringIdentifier(FlatBufferBuilder builder, StringOffset stringIdentifierOffset) { builder.AddOffset(0, stringIdentifierOffset.Value, 0); }
  public static void AddReplacementParameters(FlatBufferBuilder builder, VectorOffset replacementParametersOffset) { builder.AddOffset(1, replacementParametersOffset.Value, 0); }
  public static VectorOffset CreateReplacementParametersVector(FlatBufferBuilder builder, StringOffset[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
  public static void StartReplacementParametersVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static void AddType(FlatBufferBuilder builder, NotificationType type) { builder.AddByte(2, (byte)type, 0); }
  public static void AddIcon(FlatBufferBuilder builder, StringOffset iconOffset) { builder.AddOffset(3, iconOffset.Value, 0); }
  public static void AddIdParameter(FlatBufferBuilder builder, uint idParameter) { builder.AddUint(4, idParameter, 0); }
  public static void AddFlags(FlatBufferBuilder builder, NotificationFlags flags) { builder.AddByte(5, (byte)flags, 0); }
  public static void AddTime(FlatBufferBuilder builder, float time) { builder.AddFloat(6, time, 0.0); }
  public static Offset<NotificationState> EndNotificationState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<NotificationState>(o);
  }
}


}
