/*
 * Reads and writes a FlatBuffers table whose one optional field is a vector of ModuleAmount
 * structs. Readers point the struct at a table position and read elements in place. Writers finish
 * the vector before starting the table, since a table can only reference finished data.
 */
namespace engineflats
{
using FlatBuffers;

public struct CraftingCapabilitiesState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static CraftingCapabilitiesState GetRootAsCraftingCapabilitiesState(ByteBuffer _bb) { return GetRootAsCraftingCapabilitiesState(_bb, new CraftingCapabilitiesState()); }
  /// <summary>
  /// The first four bytes at the buffer's position hold a relative offset, so a stored 12 at
  /// position 0 puts the table at 12.
  /// </summary>
  public static CraftingCapabilitiesState GetRootAsCraftingCapabilitiesState(ByteBuffer _bb, CraftingCapabilitiesState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public CraftingCapabilitiesState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// A zero slot offset means the field was never written, so null is returned. Elements are 4
  /// bytes apart, so j = 2 starts 8 bytes in, and j is not range-checked.
  /// </summary>
  public ModuleAmount? CanCraftModuleTypes(int j) { int o = __p.__offset(4); return o != 0 ? (ModuleAmount?)(new ModuleAmount()).__assign(__p.__vector(o) + j * 4, __p.bb) : null; }
  public int CanCraftModuleTypesLength { get { int o = __p.__offset(4); return o != 0 ? __p.__vector_len(o) : 0; } }

  public static Offset<CraftingCapabilitiesState> CreateCraftingCapabilitiesState(FlatBufferBuilder builder,
      VectorOffset canCraftModuleTypesOffset = default(VectorOffset)) {
    builder.StartObject(1);
    CraftingCapabilitiesState.AddCanCraftModuleTypes(builder, canCraftModuleTypesOffset);
    return CraftingCapabilitiesState.EndCraftingCapabilitiesState(builder);
  }

  public static void StartCraftingCapabilitiesState(FlatBufferBuilder builder) { builder.StartObject(1); }
  /// <summary>
  /// An offset value of 0 matches the default, so the field is left out.
  /// </summary>
  public static void AddCanCraftModuleTypes(FlatBufferBuilder builder, VectorOffset canCraftModuleTypesOffset) { builder.AddOffset(0, canCraftModuleTypesOffset.Value, 0); }
  /// <summary>
  /// Each element takes 4 bytes, aligned to 2.
  /// </summary>
  public static void StartCanCraftModuleTypesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 2); }
  public static Offset<CraftingCapabilitiesState> EndCraftingCapabilitiesState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<CraftingCapabilitiesState>(o);
  }
}


}
