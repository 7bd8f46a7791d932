namespace chatflats
{

using global::System;
using global::FlatBuffers;

public struct SendChatMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static SendChatMessage GetRootAsSendChatMessage(ByteBuffer _bb) { return GetRootAsSendChatMessage(_bb, new SendChatMessage()); }
  public static SendChatMessage GetRootAsSendChatMessage(ByteBuffer _bb, SendChatMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public SendChatMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public string Message { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetMessageBytes() { return __p.__vector_as_span<byte>(4); }
#else
  public ArraySegment<byte>? GetMessageBytes() { return __p.__vector_as_arraysegment(4); }
#endif
  public byte[] GetMessageArray() { return __p.__vector_as_array<byte>(4); }

  public static Offset<SendChatMessage> CreateSendChatMessage(FlatBufferBuilder builder,
      StringOffset messageOffset = default(StringOffset)) {
    builder.StartObject(1);
    SendChatMessage.AddMessage(builder, messageOffset);
    return SendChatMessage.EndSendChatMessage(builder);
  }

  public static void StartSendChatMessage(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddMessage(FlatBufferBuilder builder, StringOffset messageOffset) { builder.AddOffset(0, messageOffset.Value, 0); }
  public static Offset<SendChatMessage> EndSendChatMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<SendChatMessage>(o);
  }
};


}
