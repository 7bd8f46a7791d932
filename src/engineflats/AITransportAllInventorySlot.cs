/*
 * Describes one inventory slot record as a FlatBuffers table: an employee id, a one-byte index and
 * an inventory id. Accessors read straight from the wrapped ByteBuffer through the vtable and
 * return 0 for any field that was not written. Building goes through
 * CreateAITransportAllInventorySlot, or through StartAITransportAllInventorySlot, the Add methods
 * and EndAITransportAllInventorySlot in that order on one builder.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct AITransportAllInventorySlot : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static AITransportAllInventorySlot GetRootAsAITransportAllInventorySlot(ByteBuffer _bb) { return GetRootAsAITransportAllInventorySlot(_bb, new AITransportAllInventorySlot()); }
  public static AITransportAllInventorySlot GetRootAsAITransportAllInventorySlot(ByteBuffer _bb, AITransportAllInventorySlot obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public AITransportAllInventorySlot __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public uint EmployeeID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  /// <summary>
  /// Slot 1 lies at vtable offset 6 (4 + 2 × 1); the byte is read unsigned, so stored values range
  /// from 0 to 255.
  /// </summary>
  public byte Index { get { int o = __p.__offset(6); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }
  public uint InventoryID { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }

  public static Offset<AITransportAllInventorySlot> CreateAITransportAllInventorySlot(FlatBufferBuilder builder,
      uint employeeID = 0,
      byte index = 0,
      uint inventoryID = 0) {
    // The two uint fields are added before the byte so the larger values are placed first, which
    // keeps padding down; the order of Add calls does not change which slot a value lands in.
    builder.StartObject(3);
    AITransportAllInventorySlot.AddInventoryID(builder, inventoryID);
    AITransportAllInventorySlot.AddEmployeeID(builder, employeeID);
    AITransportAllInventorySlot.AddIndex(builder, index);
    return AITransportAllInventorySlot.EndAITransportAllInventorySlot(builder);
  }

  public static void StartAITransportAllInventorySlot(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddEmployeeID(FlatBufferBuilder builder, uint employeeID) { builder.AddUint(0, employeeID, 0); }
  public static void AddIndex(FlatBufferBuilder builder, byte index) { builder.AddByte(1, index, 0); }
  public static void AddInventoryID(FlatBufferBuilder builder, uint inventoryID) { builder.AddUint(2, inventoryID, 0); }
  public static Offset<AITransportAllInventorySlot> EndAITransportAllInventorySlot(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<AITransportAllInventorySlot>(o);
  }
}


}
