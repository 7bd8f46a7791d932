namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct InventoryAutoTransferRequest : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static InventoryAutoTransferRequest GetRootAsInventoryAutoTransferRequest(ByteBuffer _bb) { return GetRootAsInventoryAutoTransferRequest(_bb, new InventoryAutoTransferRequest()); }
  public static InventoryAutoTransferRequest GetRootAsInventoryAutoTransferRequest(ByteBuffer _bb, InventoryAutoTransferRequest obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public InventoryAutoTransferRequest __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public uint FromEntityID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  public uint ToEntities(int j) { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUint(__p.__vector(o) + j * 4) : (uint)0; }
  public int ToEntitiesLength { get { int o = __p.__offset(6); return o != 0 ? __p.__vector_len(o) : 0; } }
#if ENABLE_SPAN_T
  public Span<uint> GetToEntitiesBytes() { int o = __p.__offset(6); return o != 0 ? __p.__vector_as_span<uint>(o, 4) : new Span<uint>(); }
#else
  public ArraySegment<byte>? GetToEntitiesBytes() { return __p.__vector_as_arraysegment(6); }
#endif
  public uint[] GetToEntitiesArray() { return __p.__vector_as_array<uint>(6); }
  public ushort FromSlot { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }
  public ushort Amount { get { int o = __p.__offset(10); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }

  public static Offset<InventoryAutoTransferRequest> CreateInventoryAutoTransferRequest(FlatBufferBuilder builder,
      uint fromEntityID = 0,
      VectorOffset toEntitiesOffset = default(VectorOffset),
      ushort fromSlot = 0,
      ushort amount = 0) {
    builder.StartObject(4);
    InventoryAutoTransferRequest.AddToEntities(builder, toEntitiesOffset);
    InventoryAutoTransferRequest.AddFromEntityID(builder, fromEntityID);
    InventoryAutoTransferRequest.AddAmount(builder, amount);
    InventoryAutoTransferRequest.AddFromSlot(builder, fromSlot);
    return InventoryAutoTransferRequest.EndInventoryAutoTransferRequest(builder);
  }

  public static void StartInventoryAutoTransferRequest(FlatBufferBuilder builder) { builder.StartObject(4); }
  public static void AddFromEntityID(FlatBufferBuilder builder, uint fromEntityID) { builder.AddUint(0, fromEntityID, 0); }
  public static void AddToEntities(FlatBufferBuilder builder, VectorOffset toEntitiesOffset) { builder.AddOffset(1, toEntitiesOffset.Value, 0); }
  public static VectorOffset CreateToEntitiesVector(FlatBufferBuilder builder, uint[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddUint(data[i]); return builder.EndVector(); }
  public static void StartToEntitiesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static void AddFromSlot(FlatBufferBuilder builder, ushort fromSlot) { builder.AddUshort(2, fromSlot, 0); }
  public static void AddAmount(FlatBufferBuilder builder, ushort amount) { builder.AddUshort(3, amount, 0); }
  public static Offset<InventoryAutoTransferRequest> EndInventoryAutoTransferRequest(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<InventoryAutoTransferRequest>(o);
  }
}


}
