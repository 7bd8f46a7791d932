/*
 * Describes an inventory transfer between two entities as a FlatBuffers table: a source ID, a
 * target ID and a vector of InventorySlotTransfer structs. The slot vector must be built and ended
 * before StartTransferInventoryMessage, because the builder cannot nest a vector inside an open
 * table. Its offset is then passed to AddSlots or Create.
 */
namespace engineflats
{

using global::System;
using global::System.Collections.Generic;
using global::FlatBuffers;

public struct TransferInventoryMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static TransferInventoryMessage GetRootAsTransferInventoryMessage(ByteBuffer _bb) { return GetRootAsTransferInventoryMessage(_bb, new TransferInventoryMessage()); }
  public static TransferInventoryMessage GetRootAsTransferInventoryMessage(ByteBuffer _bb, TransferInventoryMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public TransferInventoryMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public uint FromEntityID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  public uint ToEntityID { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  /// <summary>
  /// Each element is a six-byte struct stored inline, so element j starts at the vector data plus
  /// j*6; for example, j=2 is 12 bytes in. j is not checked here and must stay below SlotsLength.
  /// </summary>
  public InventorySlotTransfer? Slots(int j) { int o = __p.__offset(8); return o != 0 ? (InventorySlotTransfer?)(new InventorySlotTransfer()).__assign(__p.__vector(o) + j * 6, __p.bb) : null; }
  /// <summary>
  /// An absent vector reads as length 0.
  /// </summary>
  public int SlotsLength { get { int o = __p.__offset(8); return o != 0 ? __p.__vector_len(o) : 0; } }

  public static Offset<TransferInventoryMessage> CreateTransferInventoryMessage(FlatBufferBuilder builder,
      uint fromEntityID = 0,
      uint toEntityID = 0,
      VectorOffset slotsOffset = default(VectorOffset)) {
    builder.StartObject(3);
    TransferInventoryMessage.AddSlots(builder, slotsOffset);
    TransferInventoryMessage.AddToEntityID(builder, toEntityID);
    TransferInventoryMessage.AddFromEntityID(builder, fromEntityID);
    return TransferInventoryMessage.EndTransferInventoryMessage(builder);
  }

  public static void StartTransferInventoryMessage(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddFromEntityID(FlatBufferBuilder builder, uint fromEntityID) { builder.AddUint(0, fromEntityID, 0); }
  public static void AddToEntityID(FlatBufferBuilder builder, uint toEntityID) { builder.AddUint(1, toEntityID, 0); }
  public static void AddSlots(FlatBufferBuilder builder, VectorOffset slotsOffset) { builder.AddOffset(2, slotsOffset.Value, 0); }
  /// <summary>
  /// Reserves numElems six-byte elements aligned to 2. Structs are prepended, so callers write them
  /// last to first before ending the vector.
  /// </summary>
  public static void StartSlotsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(6, numElems, 2); }
  public static Offset<TransferInventoryMessage> EndTransferInventoryMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<TransferInventoryMessage>(o);
  }
};


}
