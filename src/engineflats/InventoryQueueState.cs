/*
 * Wraps a table whose only field is a vector of inline queue-slot structs. Readers start at the
 * root offset and index into that vector. Writers build the vector first and then record its
 * offset inside an open table.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct InventoryQueueState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static InventoryQueueState GetRootAsInventoryQueueState(ByteBuffer _bb) { return GetRootAsInventoryQueueState(_bb, new InventoryQueueState()); }
  /// <summary>
  /// Position must point at the root's 32-bit offset; for example, if Position is 0 and that int is
  /// 16, the table starts at byte 16.
  /// </summary>
  public static InventoryQueueState GetRootAsInventoryQueueState(ByteBuffer _bb, InventoryQueueState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public InventoryQueueState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Element j starts at the vector data plus j times 12, the size of a slot struct. The index is
  /// not range-checked, so j must stay below QueueSlotsLength. A missing vector returns null.
  /// </summary>
  public InventoryQueueSlot? QueueSlots(int j) { int o = __p.__offset(4); return o != 0 ? (InventoryQueueSlot?)(new InventoryQueueSlot()).__assign(__p.__vector(o) + j * 12, __p.bb) : null; }
  public int QueueSlotsLength { get { int o = __p.__offset(4); return o != 0 ? __p.__vector_len(o) : 0; } }

  public static Offset<InventoryQueueState> CreateInventoryQueueState(FlatBufferBuilder builder,
      VectorOffset queueSlotsOffset = default(VectorOffset)) {
    builder.StartObject(1);
    InventoryQueueState.AddQueueSlots(builder, queueSlotsOffset);
    return InventoryQueueState.EndInventoryQueueState(builder);
  }

  public static void StartInventoryQueueState(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddQueueSlots(FlatBufferBuilder builder, VectorOffset queueSlotsOffset) { builder.AddOffset(0, queueSlotsOffset.Value, 0); }
  public static void StartQueueSlotsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(12, numElems, 4); }
  public static Offset<InventoryQueueState> EndInventoryQueueState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<InventoryQueueState>(o);
  }
}


}
