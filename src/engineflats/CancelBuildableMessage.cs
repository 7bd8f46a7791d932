/*
 * Reads and writes a FlatBuffers table whose single uint field is CraftingObjectID. Build it with
 * CreateCancelBuildableMessage, or with the Start, Add and End calls in that order on one builder.
 * When reading, GetRootAsCancelBuildableMessage finds the table from the root offset.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct CancelBuildableMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static CancelBuildableMessage GetRootAsCancelBuildableMessage(ByteBuffer _bb) { return GetRootAsCancelBuildableMessage(_bb, new CancelBuildableMessage()); }
  public static CancelBuildableMessage GetRootAsCancelBuildableMessage(ByteBuffer _bb, CancelBuildableMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public CancelBuildableMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// The getter returns 0 when the vtable has no entry, which is also what it returns for a stored
  /// 0.
  /// </summary>
  public uint CraftingObjectID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }

  /// <summary>
  /// This must not be called while another table is still open on the same builder, because
  /// StartObject begins a new table.
  /// </summary>
  public static Offset<CancelBuildableMessage> CreateCancelBuildableMessage(FlatBufferBuilder builder,
      uint craftingObjectID = 0) {
    builder.StartObject(1);
    CancelBuildableMessage.AddCraftingObjectID(builder, craftingObjectID);
    return CancelBuildableMessage.EndCancelBuildableMessage(builder);
  }

  public static void StartCancelBuildableMessage(FlatBufferBuilder builder) { builder.StartObject(1); }
  /// <summary>
  /// A value of 0 equals the default, so the builder leaves it out and the reader falls back to 0.
  /// </summary>
  public static void AddCraftingObjectID(FlatBufferBuilder builder, uint craftingObjectID) { builder.AddUint(0, craftingObjectID, 0); }
  public static Offset<CancelBuildableMessage> EndCancelBuildableMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<CancelBuildableMessage>(o);
  }
}


}
