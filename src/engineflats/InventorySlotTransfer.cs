namespace engineflats
{

using global::System;
using global::FlatBuffers;

/// <summary>
/// 6-byte element of TransferInventoryMessage.Slots. Nothing reads or writes its fields, so none
/// are declared.
/// </summary>
public struct InventorySlotTransfer : IFlatbufferObject
{
  private Struct __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public InventorySlotTransfer __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }
}


}
