/*
 * Defines a FlatBuffers table view of a production queue. It holds a vector of inline 12-byte
 * AIProductionTask structs, the index of the current task, and the current step. Readers either
 * wrap the buffer root or are assigned a table position, and each getter looks up its field's slot
 * through the vtable. To build one, first create the task vector with StartTaskQueueVector and
 * inline task structs. Then pass its offset to CreateAIProductionState, or call Start, the Add
 * methods and End in sequence.
 */
using FlatBuffers;

namespace engineflats
{
using global::System;
using global::FlatBuffers;

public struct AIProductionState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static AIProductionState GetRootAsAIProductionState(ByteBuffer _bb) { return GetRootAsAIProductionState(_bb, new AIProductionState()); }
  /// <summary>
  /// The buffer's first four bytes at Position hold an offset relative to Position. Adding Position
  /// to it gives the absolute start of the root table.
  /// </summary>
  public static AIProductionState GetRootAsAIProductionState(ByteBuffer _bb, AIProductionState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public AIProductionState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Returns null when the vector field is absent. Otherwise element j starts at the vector's data
  /// start plus j times 12, the size of AIProductionTask. Callers should keep j between 0 and
  /// TaskQueueLength - 1.
  /// </summary>
  public AIProductionTask? TaskQueue(int j) { int o = __p.__offset(4); return o != 0 ? (AIProductionTask?)(new AIProductionTask()).__assign(__p.__vector(o) + j * 12, __p.bb) : null; }
  public int TaskQueueLength { get { int o = __p.__offset(4); return o != 0 ? __p.__vector_len(o) : 0; } }
  public byte CurrentTaskIndex { get { int o = __p.__offset(6); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }
  /// <summary>
  /// An absent field reads as GettingInput, the same default the builder uses. A step equal to that
  /// default therefore need not be stored.
  /// </summary>
  public AIProductionStepType CurrentStep { get { int o = __p.__offset(8); return o != 0 ? (AIProductionStepType)__p.bb.Get(o + __p.bb_pos) : AIProductionStepType.GettingInput; } }

  public static Offset<AIProductionState> CreateAIProductionState(FlatBufferBuilder builder,
      VectorOffset taskQueueOffset = default(VectorOffset),
      byte currentTaskIndex = 0,
      AIProductionStepType currentStep = AIProductionStepType.GettingInput) {
    builder.StartObject(3);
    // The 4-byte offset field is added before the 1-byte fields, largest first, which limits
    // padding inside the table.
    AIProductionState.AddTaskQueue(builder, taskQueueOffset);
    AIProductionState.AddCurrentStep(builder, currentStep);
    AIProductionState.AddCurrentTaskIndex(builder, currentTaskIndex);
    return AIProductionState.EndAIProductionState(builder);
  }

  public static void StartAIProductionState(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddTaskQueue(FlatBufferBuilder builder, VectorOffset taskQueueOffset) { builder.AddOffset(0, taskQueueOffset.Value, 0); }
  /// <summary>
  /// Elements are 12 bytes each with 4-byte alignment. The builder fills the vector backward, so
  /// tasks must be created in reverse order before calling EndVector.
  /// </summary>
  public static void StartTaskQueueVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(12, numElems, 4); }
  /// <summary>
  /// A value equal to the default 0 is normally not written, and readers then fall back to that
  /// default.
  /// </summary>
  public static void AddCurrentTaskIndex(FlatBufferBuilder builder, byte currentTaskIndex) { builder.AddByte(1, currentTaskIndex, 0); }
  public static void AddCurrentStep(FlatBufferBuilder builder, AIProductionStepType currentStep) { builder.AddByte(2, (byte)currentStep, 0); }
  public static Offset<AIProductionState> EndAIProductionState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<AIProductionState>(o);
  }
};


}  // namespace engineflats
