/*
 * Holds a vector of references to InventorySlot tables rather than inline data, so each element is
 * a 4-byte offset that must be followed to reach its slot. Writers build every slot table first,
 * gather their offsets into the vector, and then open this table to store the vector.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct InventoryState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static InventoryState GetRootAsInventoryState(ByteBuffer _bb) { return GetRootAsInventoryState(_bb, new InventoryState()); }
  public static InventoryState GetRootAsInventoryState(ByteBuffer _bb, InventoryState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public InventoryState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// The element at the vector data plus j times 4 is a relative offset; __indirect adds it to that
  /// position to find the slot table.
  /// </summary>
  public InventorySlot? Slots(int j) { int o = __p.__offset(4); return o != 0 ? (InventorySlot?)(new InventorySlot()).__assign(__p.__indirect(__p.__vector(o) + j * 4), __p.bb) : null; }
  public int SlotsLength { get { int o = __p.__offset(4); return o != 0 ? __p.__vector_len(o) : 0; } }

  public static Offset<InventoryState> CreateInventoryState(FlatBufferBuilder builder,
      VectorOffset slotsOffset = default(VectorOffset)) {
    builder.StartObject(1);
    InventoryState.AddSlots(builder, slotsOffset);
    return InventoryState.EndInventoryState(builder);
  }

  public static void StartInventoryState(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddSlots(FlatBufferBuilder builder, VectorOffset slotsOffset) { builder.AddOffset(0, slotsOffset.Value, 0); }
  /// <summary>
  /// Offsets are added from the last item to the first because the builder grows backward, so
  /// data[0] becomes element 0 when the vector is read.
  /// </summary>
  public static VectorOffset CreateSlotsVector(FlatBufferBuilder builder, Offset<InventorySlot>[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
  public static void StartSlotsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static Offset<InventoryState> EndInventoryState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<InventoryState>(o);
  }
}


}
