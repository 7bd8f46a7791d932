namespace chatflats
{

using global::System;
using global::FlatBuffers;

public struct ChatMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ChatMessage GetRootAsChatMessage(ByteBuffer _bb) { return GetRootAsChatMessage(_bb, new ChatMessage()); }
  public static ChatMessage GetRootAsChatMessage(ByteBuffer _bb, ChatMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ChatMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public double Timestamp { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetDouble(o + __p.bb_pos) : (double)0.0; } }
  public uint PlayerID { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  public string Message { get { int o = __p.__offset(8); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetMessageBytes() { return __p.__vector_as_span<byte>(8); }
#else
  public ArraySegment<byte>? GetMessageBytes() { return __p.__vector_as_arraysegment(8); }
#endif
  public byte[] GetMessageArray() { return __p.__vector_as_array<byte>(8); }

  public static Offset<ChatMessage> CreateChatMessage(FlatBufferBuilder builder,
      double timestamp = 0.0,
      uint playerID = 0,
      StringOffset messageOffset = default(StringOffset)) {
    builder.StartObject(3);
    ChatMessage.AddTimestamp(builder, timestamp);
    ChatMessage.AddMessage(builder, messageOffset);
    ChatMessage.AddPlayerID(builder, playerID);
    return ChatMessage.EndChatMessage(builder);
  }

  public static void StartChatMessage(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddTimestamp(FlatBufferBuilder builder, double timestamp) { builder.AddDouble(0, timestamp, 0.0); }
  public static void AddPlayerID(FlatBufferBuilder builder, uint playerID) { builder.AddUint(1, playerID, 0); }
  public static void AddMessage(FlatBufferBuilder builder, StringOffset messageOffset) { builder.AddOffset(2, messageOffset.Value, 0); }
  public static Offset<ChatMessage> EndChatMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ChatMessage>(o);
  }
};


}
