/*
 * Defines a fixed 6-byte FlatBuffers struct made of three unsigned 16-bit values: a material ID, a
 * fill-up amount and a trigger amount. It is read in place at fixed offsets 0, 2 and 4.
 */
using FlatBuffers;

namespace engineflats
{
using global::System;
using global::FlatBuffers;

public struct AIPurchaseSetting : IFlatbufferObject
{
  private Struct __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public AIPurchaseSetting __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public ushort MaterialID { get { return __p.bb.GetUshort(__p.bb_pos + 0); } }
  public ushort FillUpAmount { get { return __p.bb.GetUshort(__p.bb_pos + 2); } }
  public ushort TriggerAmount { get { return __p.bb.GetUshort(__p.bb_pos + 4); } }

  public static Offset<AIPurchaseSetting> CreateAIPurchaseSetting(FlatBufferBuilder builder, ushort MaterialID, ushort FillUpAmount, ushort TriggerAmount) {
    // Reserves 6 bytes aligned to 2. Because the builder writes backward, TriggerAmount goes first
    // and ends up at offset 4, and MaterialID goes last at offset 0.
    builder.Prep(2, 6);
    builder.PutUshort(TriggerAmount);
    builder.PutUshort(FillUpAmount);
    builder.PutUshort(MaterialID);
    return new Offset<AIPurchaseSetting>(builder.Offset);
  }
};


}  // namespace engineflats
