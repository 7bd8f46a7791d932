/*
 * Reads and writes a FlatBuffers table with one uint field, AssemblerObjectID.
 * CreateCancelAssemblyMessage builds the whole table in a single call. Start, Add and End do the
 * same work in separate steps and must be called in that order.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct CancelAssemblyMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static CancelAssemblyMessage GetRootAsCancelAssemblyMessage(ByteBuffer _bb) { return GetRootAsCancelAssemblyMessage(_bb, new CancelAssemblyMessage()); }
  public static CancelAssemblyMessage GetRootAsCancelAssemblyMessage(ByteBuffer _bb, CancelAssemblyMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public CancelAssemblyMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// A missing field and a stored 0 both read as 0, so the two cases can't be told apart.
  /// </summary>
  public uint AssemblerObjectID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }

  /// <summary>
  /// The arguments are passed straight to the Add and End helpers. The builder skips a value equal
  /// to its default, so an ID of 0 normally writes no field.
  /// </summary>
  public static Offset<CancelAssemblyMessage> CreateCancelAssemblyMessage(FlatBufferBuilder builder,
      uint assemblerObjectID = 0) {
    builder.StartObject(1);
    CancelAssemblyMessage.AddAssemblerObjectID(builder, assemblerObjectID);
    return CancelAssemblyMessage.EndCancelAssemblyMessage(builder);
  }

  public static void StartCancelAssemblyMessage(FlatBufferBuilder builder) { builder.StartObject(1); }
  /// <summary>
  /// Slot 0 corresponds to vtable offset 4, the offset the getter reads.
  /// </summary>
  public static void AddAssemblerObjectID(FlatBufferBuilder builder, uint assemblerObjectID) { builder.AddUint(0, assemblerObjectID, 0); }
  public static Offset<CancelAssemblyMessage> EndCancelAssemblyMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<CancelAssemblyMessage>(o);
  }
}


}
