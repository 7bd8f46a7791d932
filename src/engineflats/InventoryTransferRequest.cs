/*
 * Describes a request to move an amount between two slots, each named by an entity number and a
 * slot index, stored as a five-field table. Readers resolve the root and get each value, or 0 if
 * it is absent. Writers either call CreateInventoryTransferRequest, or open the table with
 * StartInventoryTransferRequest, add the fields and close it with EndInventoryTransferRequest.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct InventoryTransferRequest : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static InventoryTransferRequest GetRootAsInventoryTransferRequest(ByteBuffer _bb) { return GetRootAsInventoryTransferRequest(_bb, new InventoryTransferRequest()); }
  public static InventoryTransferRequest GetRootAsInventoryTransferRequest(ByteBuffer _bb, InventoryTransferRequest obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public InventoryTransferRequest __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Field slots 0 to 4 sit at vtable offsets 4, 6, 8, 10 and 12, matching the slot numbers passed
  /// in the Add methods below.
  /// </summary>
  public uint FromEntityID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  public uint ToEntityID { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  /// <summary>
  /// Slot index 0 and a missing slot index both read as 0, so the two cannot be told apart from
  /// this value alone.
  /// </summary>
  public ushort FromSlot { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }
  public ushort ToSlot { get { int o = __p.__offset(10); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }
  public ushort Amount { get { int o = __p.__offset(12); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }

  public static Offset<InventoryTransferRequest> CreateInventoryTransferRequest(FlatBufferBuilder builder,
      uint fromEntityID = 0,
      uint toEntityID = 0,
      ushort fromSlot = 0,
      ushort toSlot = 0,
      ushort amount = 0) {
    // The two 4-byte entity IDs are added before the three 2-byte fields to keep alignment padding
    // small. The vtable maps each field by its slot number, so this order does not change how the
    // fields are read.
    builder.StartObject(5);
    InventoryTransferRequest.AddToEntityID(builder, toEntityID);
    InventoryTransferRequest.AddFromEntityID(builder, fromEntityID);
    InventoryTransferRequest.AddAmount(builder, amount);
    InventoryTransferRequest.AddToSlot(builder, toSlot);
    InventoryTransferRequest.AddFromSlot(builder, fromSlot);
    return InventoryTransferRequest.EndInventoryTransferRequest(builder);
  }

  public static void StartInventoryTransferRequest(FlatBufferBuilder builder) { builder.StartObject(5); }
  public static void AddFromEntityID(FlatBufferBuilder builder, uint fromEntityID) { builder.AddUint(0, fromEntityID, 0); }
  public static void AddToEntityID(FlatBufferBuilder builder, uint toEntityID) { builder.AddUint(1, toEntityID, 0); }
  public static void AddFromSlot(FlatBufferBuilder builder, ushort fromSlot) { builder.AddUshort(2, fromSlot, 0); }
  public static void AddToSlot(FlatBufferBuilder builder, ushort toSlot) { builder.AddUshort(3, toSlot, 0); }
  public static void AddAmount(FlatBufferBuilder builder, ushort amount) { builder.AddUshort(4, amount, 0); }
  public static Offset<InventoryTransferRequest> EndInventoryTransferRequest(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<InventoryTransferRequest>(o);
  }
}


}
