namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct SetNameMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static SetNameMessage GetRootAsSetNameMessage(ByteBuffer _bb) { return GetRootAsSetNameMessage(_bb, new SetNameMessage()); }
  public static SetNameMessage GetRootAsSetNameMessage(ByteBuffer _bb, SetNameMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public SetNameMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public uint ObjectID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  public string Name { get { int o = __p.__offset(6); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetNameBytes() { return __p.__vector_as_span<byte>(6); }
#else
  public ArraySegment<byte>? GetNameBytes() { return __p.__vector_as_arraysegment(6); }
#endif
  public byte[] GetNameArray() { return __p.__vector_as_array<byte>(6); }

  public static Offset<SetNameMessage> CreateSetNameMessage(FlatBufferBuilder builder,
      uint objectID = 0,
      StringOffset nameOffset = default(StringOffset)) {
    builder.StartObject(2);
    SetNameMessage.AddName(builder, nameOffset);
    SetNameMessage.AddObjectID(builder, objectID);
    return SetNameMessage.EndSetNameMessage(builder);
  }

  public static void StartSetNameMessage(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddObjectID(FlatBufferBuilder builder, uint objectID) { builder.AddUint(0, objectID, 0); }
  public static void AddName(FlatBufferBuilder builder, StringOffset nameOffset) { builder.AddOffset(1, nameOffset.Value, 0); }
  public static Offset<SetNameMessage> EndSetNameMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<SetNameMessage>(o);
  }
};


}
