namespace engineflats
{

using global::System;
using global::FlatBuffers;

/// <summary>
/// 2-byte struct: FormFactor at 0, Color at 1. The sender passes both as int, so Create takes int
/// and stores the low byte.
/// </summary>
public struct BlueprintLook : IFlatbufferObject
{
  private Struct __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public BlueprintLook __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public sbyte FormFactor { get { return __p.bb.GetSbyte(__p.bb_pos + 0); } }
  public sbyte Color { get { return __p.bb.GetSbyte(__p.bb_pos + 1); } }

  public static Offset<BlueprintLook> CreateBlueprintLook(FlatBufferBuilder builder, int FormFactor, int Color) {
    builder.Prep(1, 2);
    builder.PutSbyte((sbyte)Color);
    builder.PutSbyte((sbyte)FormFactor);
    return new Offset<BlueprintLook>(builder.Offset);
  }
}


}
