/*
 * Defines an empty table, so a job is only a position in the buffer. StartCraftingJob opens a
 * table with no slots, and EndCraftingJob returns its offset for use in a job vector.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

/// <summary>
/// No fields: the client only keeps these in arrays and reads nothing from them.
/// </summary>
public struct CraftingJob : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static CraftingJob GetRootAsCraftingJob(ByteBuffer _bb) { return GetRootAsCraftingJob(_bb, new CraftingJob()); }
  public static CraftingJob GetRootAsCraftingJob(ByteBuffer _bb, CraftingJob obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public CraftingJob __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Zero slots means EndObject writes a vtable with no field entries.
  /// </summary>
  public static void StartCraftingJob(FlatBufferBuilder builder) { builder.StartObject(0); }
  public static Offset<CraftingJob> EndCraftingJob(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<CraftingJob>(o);
  }
}


}
