/*
 * Keeps game time as a FlatBuffers table with a 32-bit day counter and two floats, SecondsPerDay
 * and DayStartTime. Readers view fields in place through the vtable. Writers use
 * CreateGameTimeState or the Start, Add and End sequence on a FlatBufferBuilder.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct GameTimeState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static GameTimeState GetRootAsGameTimeState(ByteBuffer _bb) { return GetRootAsGameTimeState(_bb, new GameTimeState()); }
  public static GameTimeState GetRootAsGameTimeState(ByteBuffer _bb, GameTimeState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public GameTimeState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Each getter falls back to 0 when its vtable slot is empty. That is also how zero values come
  /// out, since the builder omits fields equal to their default.
  /// </summary>
  public uint Day { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  public float SecondsPerDay { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  public float DayStartTime { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }

  public static Offset<GameTimeState> CreateGameTimeState(FlatBufferBuilder builder,
      uint day = 0,
      float secondsPerDay = 0.0f,
      float dayStartTime = 0.0f) {
    // StartObject reserves three vtable slots. Adding to slots 0 to 2 works only after this call
    // and before EndObject.
    builder.StartObject(3);
    GameTimeState.AddDayStartTime(builder, dayStartTime);
    GameTimeState.AddSecondsPerDay(builder, secondsPerDay);
    GameTimeState.AddDay(builder, day);
    return GameTimeState.EndGameTimeState(builder);
  }

  public static void StartGameTimeState(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddDay(FlatBufferBuilder builder, uint day) { builder.AddUint(0, day, 0); }
  public static void AddSecondsPerDay(FlatBufferBuilder builder, float secondsPerDay) { builder.AddFloat(1, secondsPerDay, 0.0f); }
  public static void AddDayStartTime(FlatBufferBuilder builder, float dayStartTime) { builder.AddFloat(2, dayStartTime, 0.0f); }
  public static Offset<GameTimeState> EndGameTimeState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<GameTimeState>(o);
  }
};


}
