namespace engineflats
{

using global::System;
using global::System.Collections.Generic;
using global::FlatBuffers;

public struct SuccessTokenState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static SuccessTokenState GetRootAsSuccessTokenState(ByteBuffer _bb) { return GetRootAsSuccessTokenState(_bb, new SuccessTokenState()); }
  public static SuccessTokenState GetRootAsSuccessTokenState(ByteBuffer _bb, SuccessTokenState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public SuccessTokenState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public string Identifier { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetIdentifierBytes() { return __p.__vector_as_span<byte>(4, 1); }
#else
  public ArraySegment<byte>? GetIdentifierBytes() { return __p.__vector_as_arraysegment(4); }
#endif
  public byte[] GetIdentifierArray() { return __p.__vector_as_array<byte>(4); }
  public byte SuccessValue { get { int o = __p.__offset(6); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }
  public float AwardTime { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  public float DropTime { get { int o = __p.__offset(10); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }

  public static Offset<SuccessTokenState> CreateSuccessTokenState(FlatBufferBuilder builder,
      StringOffset identifierOffset = default(StringOffset),
      byte successValue = 0,
      float awardTime = 0.0f,
      float dropTime = 0.0f) {
    builder.StartObject(4);
    SuccessTokenState.AddDropTime(builder, dropTime);
    SuccessTokenState.AddAwardTime(builder, awardTime);
    SuccessTokenState.AddIdentifier(builder, identifierOffset);
    SuccessTokenState.AddSuccessValue(builder, successValue);
    return SuccessTokenState.EndSuccessTokenState(builder);
  }

  public static void StartSuccessTokenState(FlatBufferBuilder builder) { builder.StartObject(4); }
  public static void AddIdentifier(FlatBufferBuilder builder, StringOffset identifierOffset) { builder.AddOffset(0, identifierOffset.Value, 0); }
  public static void AddSuccessValue(FlatBufferBuilder builder, byte successValue) { builder.AddByte(1, successValue, 0); }
  public static void AddAwardTime(FlatBufferBuilder builder, float awardTime) { builder.AddFloat(2, awardTime, 0.0); }
  public static void AddDropTime(FlatBufferBuilder builder, float dropTime) { builder.AddFloat(3, dropTime, 0.0); }
  public static Offset<SuccessTokenState> EndSuccessTokenState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<SuccessTokenState>(o);
  }
};


}
