/*
 * Lays out a fixed four-byte struct, read in place from a ByteBuffer: a ushort FeatureID at byte
 * 0, an sbyte Value at byte 2 and one pad byte.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct FeatureValue : IFlatbufferObject
{
  private Struct __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public FeatureValue __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public ushort FeatureID { get { return __p.bb.GetUshort(__p.bb_pos + 0); } }
  public sbyte Value { get { return __p.bb.GetSbyte(__p.bb_pos + 2); } }

  public static Offset<FeatureValue> CreateFeatureValue(FlatBufferBuilder builder, ushort FeatureID, sbyte Value) {
    builder.Prep(2, 4);
    // The builder writes backwards, so the trailing pad byte comes first and FeatureID comes last.
    builder.Pad(1);
    builder.PutSbyte(Value);
    builder.PutUshort(FeatureID);
    return new Offset<FeatureValue>(builder.Offset);
  }
}


}
