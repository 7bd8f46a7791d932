namespace engineflats
{

using global::System;
using global::FlatBuffers;

/// <summary>
/// 6-byte struct aligned to 2: ModuleID at 0, PosX at 2, PosY at 3, Rotation at 4, then 1 padding
/// byte. Moving a module puts the module index into ModuleID.
/// </summary>
public struct BlueprintGridModule : IFlatbufferObject
{
  private Struct __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public BlueprintGridModule __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public ushort ModuleID { get { return __p.bb.GetUshort(__p.bb_pos + 0); } }
  public sbyte PosX { get { return __p.bb.GetSbyte(__p.bb_pos + 2); } }
  public sbyte PosY { get { return __p.bb.GetSbyte(__p.bb_pos + 3); } }
  public byte Rotation { get { return __p.bb.Get(__p.bb_pos + 4); } }

  public static Offset<BlueprintGridModule> CreateBlueprintGridModule(FlatBufferBuilder builder, ushort ModuleID, sbyte PosX, sbyte PosY, byte Rotation) {
    builder.Prep(2, 6);
    builder.Pad(1);
    builder.PutByte(Rotation);
    builder.PutSbyte(PosY);
    builder.PutSbyte(PosX);
    builder.PutUshort(ModuleID);
    return new Offset<BlueprintGridModule>(builder.Offset);
  }
}


}
