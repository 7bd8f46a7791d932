/*
 * Lays out a fixed 8-byte struct read in place: a 16-bit data type ID at byte 0, two padding
 * bytes, and a 32-bit amount at byte 4, positioned by __assign as StoredData does.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct SamplingDataTypeAmount : IFlatbufferObject
{
  private Struct __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public SamplingDataTypeAmount __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public ushort DataTypeID { get { return __p.bb.GetUshort(__p.bb_pos + 0); } }
  public uint Amount { get { return __p.bb.GetUint(__p.bb_pos + 4); } }

  public static Offset<SamplingDataTypeAmount> CreateSamplingDataTypeAmount(FlatBufferBuilder builder, ushort DataTypeID, uint Amount) {
    // The builder writes back to front, so Amount goes in first, then the 2 pad bytes, then
    // DataTypeID, landing at bytes 4, 2 and 0.
    builder.Prep(4, 8);
    builder.PutUint(Amount);
    builder.Pad(2);
    builder.PutUshort(DataTypeID);
    return new Offset<SamplingDataTypeAmount>(builder.Offset);
  }
}


}
