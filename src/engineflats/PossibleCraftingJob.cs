/*
 * Gives a table with no fields a typed handle over a FlatBuffers ByteBuffer: GetRoot points the
 * handle at the root table, and Start/End open and close an empty table in a builder, yielding an
 * offset a parent vector can hold.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

/// <summary>
/// No fields: the client only keeps these in arrays and reads nothing from them.
/// </summary>
public struct PossibleCraftingJob : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static PossibleCraftingJob GetRootAsPossibleCraftingJob(ByteBuffer _bb) { return GetRootAsPossibleCraftingJob(_bb, new PossibleCraftingJob()); }
  /// <summary>
  /// The root table sits at the buffer position plus the 32-bit offset stored there; e.g. position
  /// 0 holding 12 puts the table at byte 12.
  /// </summary>
  public static PossibleCraftingJob GetRootAsPossibleCraftingJob(ByteBuffer _bb, PossibleCraftingJob obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public PossibleCraftingJob __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public static void StartPossibleCraftingJob(FlatBufferBuilder builder) { builder.StartObject(0); }
  public static Offset<PossibleCraftingJob> EndPossibleCraftingJob(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<PossibleCraftingJob>(o);
  }
}


}
