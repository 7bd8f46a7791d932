/*
 * Reads and writes a fixed pair of 16-bit values stored inline, used as the elements of a slot's
 * restrictions vector at a 4-byte stride.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

/// <summary>
/// 4-byte struct aligned to 2: TypeID at 0, Amount at 2.
/// </summary>
public struct InventorySlotRestriction : IFlatbufferObject
{
  private Struct __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public InventorySlotRestriction __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public ushort TypeID { get { return __p.bb.GetUshort(__p.bb_pos + 0); } }
  public ushort Amount { get { return __p.bb.GetUshort(__p.bb_pos + 2); } }

  public static Offset<InventorySlotRestriction> CreateInventorySlotRestriction(FlatBufferBuilder builder, ushort TypeID, ushort Amount) {
    // Prep aligns to 2 and reserves 4 bytes. Because the builder writes backward, Amount is put
    // first so that TypeID ends up at byte 0.
    builder.Prep(2, 4);
    builder.PutUshort(Amount);
    builder.PutUshort(TypeID);
    return new Offset<InventorySlotRestriction>(builder.Offset);
  }
}


}
