/*
 * Wraps a one-field FlatBuffers table holding a company ID. The reader is a view over a
 * ByteBuffer, and the writers are built on FlatBufferBuilder.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct PartOfCompanyState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static PartOfCompanyState GetRootAsPartOfCompanyState(ByteBuffer _bb) { return GetRootAsPartOfCompanyState(_bb, new PartOfCompanyState()); }
  public static PartOfCompanyState GetRootAsPartOfCompanyState(ByteBuffer _bb, PartOfCompanyState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public PartOfCompanyState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// When the vtable entry at offset 4 is 0, the field is absent. As a result, a company ID of 0
  /// cannot be told apart from a field that was never written.
  /// </summary>
  public uint CompanyID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }

  public static Offset<PartOfCompanyState> CreatePartOfCompanyState(FlatBufferBuilder builder,
      uint companyID = 0) {
    builder.StartObject(1);
    PartOfCompanyState.AddCompanyID(builder, companyID);
    return PartOfCompanyState.EndPartOfCompanyState(builder);
  }

  /// <summary>
  /// StartObject(1) reserves a vtable with exactly one slot, which matches the single AddUint at
  /// slot 0.
  /// </summary>
  public static void StartPartOfCompanyState(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddCompanyID(FlatBufferBuilder builder, uint companyID) { builder.AddUint(0, companyID, 0); }
  /// <summary>
  /// EndObject closes the table opened by StartPartOfCompanyState and returns the table's offset.
  /// The caller then stores that offset in a parent or finishes the buffer with it.
  /// </summary>
  public static Offset<PartOfCompanyState> EndPartOfCompanyState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<PartOfCompanyState>(o);
  }
}


}
