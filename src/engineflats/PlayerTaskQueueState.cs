/*
 * Stores one unsigned byte amount in a FlatBuffers table. Writers call the Create method or Start,
 * AddAmount and End, and readers wrap the buffer through GetRootAsPlayerTaskQueueState.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct PlayerTaskQueueState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static PlayerTaskQueueState GetRootAsPlayerTaskQueueState(ByteBuffer _bb) { return GetRootAsPlayerTaskQueueState(_bb, new PlayerTaskQueueState()); }
  public static PlayerTaskQueueState GetRootAsPlayerTaskQueueState(ByteBuffer _bb, PlayerTaskQueueState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  /// <summary>
  /// Only sets the buffer and table position of this view and returns it.
  /// </summary>
  public PlayerTaskQueueState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// The amount ranges from 0 to 255, and a missing field reads as 0.
  /// </summary>
  public byte Amount { get { int o = __p.__offset(4); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }

  public static Offset<PlayerTaskQueueState> CreatePlayerTaskQueueState(FlatBufferBuilder builder,
      byte amount = 0) {
    builder.StartObject(1);
    PlayerTaskQueueState.AddAmount(builder, amount);
    return PlayerTaskQueueState.EndPlayerTaskQueueState(builder);
  }

  public static void StartPlayerTaskQueueState(FlatBufferBuilder builder) { builder.StartObject(1); }
  /// <summary>
  /// An amount of 0 is not written, because it equals the default passed as the third argument.
  /// </summary>
  public static void AddAmount(FlatBufferBuilder builder, byte amount) { builder.AddByte(0, amount, 0); }
  public static Offset<PlayerTaskQueueState> EndPlayerTaskQueueState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<PlayerTaskQueueState>(o);
  }
}


}
