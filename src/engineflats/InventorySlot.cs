/*
 * Describes one inventory slot as a table: optional restriction flags, a vector of inline
 * restriction structs, and what the slot holds, given as a content type, a material ID and amount,
 * and an entity number. Each getter looks up its field in the vtable and falls back to a default
 * when the field is absent. CreateInventorySlot writes all six fields in one call.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct InventorySlot : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static InventorySlot GetRootAsInventorySlot(ByteBuffer _bb) { return GetRootAsInventorySlot(_bb, new InventorySlot()); }
  public static InventorySlot GetRootAsInventorySlot(ByteBuffer _bb, InventorySlot obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public InventorySlot __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// A vtable offset of 0 means the field was never written. Add calls skip values equal to their
  /// default, so a stored 0 and an absent field read back the same.
  /// </summary>
  public byte RestrictionFlags { get { int o = __p.__offset(4); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }
  /// <summary>
  /// Restriction structs are 4 bytes each, so element j starts at the vector data plus j times 4.
  /// The index is not checked against RestrictionsLength.
  /// </summary>
  public InventorySlotRestriction? Restrictions(int j) { int o = __p.__offset(6); return o != 0 ? (InventorySlotRestriction?)(new InventorySlotRestriction()).__assign(__p.__vector(o) + j * 4, __p.bb) : null; }
  public int RestrictionsLength { get { int o = __p.__offset(6); return o != 0 ? __p.__vector_len(o) : 0; } }
  public InventorySlotContentType ContentType { get { int o = __p.__offset(8); return o != 0 ? (InventorySlotContentType)__p.bb.Get(o + __p.bb_pos) : InventorySlotContentType.Empty; } }
  public ushort ContentMaterialID { get { int o = __p.__offset(10); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }
  public ushort ContentMaterialAmount { get { int o = __p.__offset(12); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }
  /// <summary>
  /// Vtable offset 14 maps to field slot 5, the slot AddContentEntity writes, because each slot n
  /// sits at offset 4 plus 2n.
  /// </summary>
  public uint ContentEntity { get { int o = __p.__offset(14); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }

  public static Offset<InventorySlot> CreateInventorySlot(FlatBufferBuilder builder,
      byte restrictionFlags = 0,
      VectorOffset restrictionsOffset = default(VectorOffset),
      InventorySlotContentType contentType = InventorySlotContentType.Empty,
      ushort contentMaterialID = 0,
      ushort contentMaterialAmount = 0,
      uint contentEntity = 0) {
    // The restrictions vector must already be finished, because a vector cannot be started while
    // this object is open. Fields go in from 4-byte values down to 1-byte values so that alignment
    // padding stays small.
    builder.StartObject(6);
    InventorySlot.AddContentEntity(builder, contentEntity);
    InventorySlot.AddRestrictions(builder, restrictionsOffset);
    InventorySlot.AddContentMaterialAmount(builder, contentMaterialAmount);
    InventorySlot.AddContentMaterialID(builder, contentMaterialID);
    InventorySlot.AddContentType(builder, contentType);
    InventorySlot.AddRestrictionFlags(builder, restrictionFlags);
    return InventorySlot.EndInventorySlot(builder);
  }

  public static void StartInventorySlot(FlatBufferBuilder builder) { builder.StartObject(6); }
  public static void AddRestrictionFlags(FlatBufferBuilder builder, byte restrictionFlags) { builder.AddByte(0, restrictionFlags, 0); }
  public static void AddRestrictions(FlatBufferBuilder builder, VectorOffset restrictionsOffset) { builder.AddOffset(1, restrictionsOffset.Value, 0); }
  public static void StartRestrictionsVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 2); }
  public static void AddContentType(FlatBufferBuilder builder, InventorySlotContentType contentType) { builder.AddByte(2, (byte)contentType, 0); }
  public static void AddContentMaterialID(FlatBufferBuilder builder, ushort contentMaterialID) { builder.AddUshort(3, contentMaterialID, 0); }
  public static void AddContentMaterialAmount(FlatBufferBuilder builder, ushort contentMaterialAmount) { builder.AddUshort(4, contentMaterialAmount, 0); }
  public static void AddContentEntity(FlatBufferBuilder builder, uint contentEntity) { builder.AddUint(5, contentEntity, 0); }
  public static Offset<InventorySlot> EndInventorySlot(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<InventorySlot>(o);
  }
}


}
