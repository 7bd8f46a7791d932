/*
 * Reads and writes one three-field FlatBuffers table holding a byte-sized behaviour value, a uint
 * workplace and a bool. Readers wrap a ByteBuffer position through GetRootAsAIState or __assign
 * and look up each field in the vtable on every access, so nothing is copied out. Writers either
 * call CreateAIState once, or call StartAIState, then any Add methods, then EndAIState on the same
 * builder, with no other object begun in between.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct AIState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static AIState GetRootAsAIState(ByteBuffer _bb) { return GetRootAsAIState(_bb, new AIState()); }
  /// <summary>
  /// The int at Position is a relative offset to the root table, so with Position 0 and a stored 12
  /// the table begins at byte 12.
  /// </summary>
  public static AIState GetRootAsAIState(ByteBuffer _bb, AIState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public AIState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Field slot 0 sits at vtable offset 4; an absent field, including one skipped because it held
  /// the default, reads back as None.
  /// </summary>
  public AIBehaviourModuleType CurrentBehaviour { get { int o = __p.__offset(4); return o != 0 ? (AIBehaviourModuleType)__p.bb.Get(o + __p.bb_pos) : AIBehaviourModuleType.None; } }
  public uint Workplace { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  public bool InterruptBlocked { get { int o = __p.__offset(8); return o != 0 ? 0!=__p.bb.Get(o + __p.bb_pos) : false; } }

  public static Offset<AIState> CreateAIState(FlatBufferBuilder builder,
      AIBehaviourModuleType currentBehaviour = AIBehaviourModuleType.None,
      uint workplace = 0,
      bool interruptBlocked = false) {
    builder.StartObject(3);
    AIState.AddWorkplace(builder, workplace);
    AIState.AddInterruptBlocked(builder, interruptBlocked);
    AIState.AddCurrentBehaviour(builder, currentBehaviour);
    return AIState.EndAIState(builder);
  }

  public static void StartAIState(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddCurrentBehaviour(FlatBufferBuilder builder, AIBehaviourModuleType currentBehaviour) { builder.AddByte(0, (byte)currentBehaviour, 0); }
  public static void AddWorkplace(FlatBufferBuilder builder, uint workplace) { builder.AddUint(1, workplace, 0); }
  public static void AddInterruptBlocked(FlatBufferBuilder builder, bool interruptBlocked) { builder.AddBool(2, interruptBlocked, false); }
  public static Offset<AIState> EndAIState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<AIState>(o);
  }
}


}
