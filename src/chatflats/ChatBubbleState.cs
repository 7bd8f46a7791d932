namespace chatflats
{

using global::System;
using global::FlatBuffers;

public struct ChatBubbleState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ChatBubbleState GetRootAsChatBubbleState(ByteBuffer _bb) { return GetRootAsChatBubbleState(_bb, new ChatBubbleState()); }
  public static ChatBubbleState GetRootAsChatBubbleState(ByteBuffer _bb, ChatBubbleState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ChatBubbleState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public float AtTime { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  public string Message { get { int o = __p.__offset(6); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetMessageBytes() { return __p.__vector_as_span<byte>(6); }
#else
  public ArraySegment<byte>? GetMessageBytes() { return __p.__vector_as_arraysegment(6); }
#endif
  public byte[] GetMessageArray() { return __p.__vector_as_array<byte>(6); }

  public static Offset<ChatBubbleState> CreateChatBubbleState(FlatBufferBuilder builder,
      float atTime = 0.0f,
      StringOffset messageOffset = default(StringOffset)) {
    builder.StartObject(2);
    ChatBubbleState.AddMessage(builder, messageOffset);
    ChatBubbleState.AddAtTime(builder, atTime);
    return ChatBubbleState.EndChatBubbleState(builder);
  }

  public static void StartChatBubbleState(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddAtTime(FlatBufferBuilder builder, float atTime) { builder.AddFloat(0, atTime, 0.0f); }
  public static void AddMessage(FlatBufferBuilder builder, StringOffset messageOffset) { builder.AddOffset(1, messageOffset.Value, 0); }
  public static Offset<ChatBubbleState> EndChatBubbleState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ChatBubbleState>(o);
  }
};


}
