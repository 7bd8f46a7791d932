/*
 * Carries a single optional 16-bit amount in a one-field table. It is written by
 * CreateInventoryTransferAnswer or by the Start, Add and End calls, and read back from the root
 * offset.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct InventoryTransferAnswer : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static InventoryTransferAnswer GetRootAsInventoryTransferAnswer(ByteBuffer _bb) { return GetRootAsInventoryTransferAnswer(_bb, new InventoryTransferAnswer()); }
  public static InventoryTransferAnswer GetRootAsInventoryTransferAnswer(ByteBuffer _bb, InventoryTransferAnswer obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public InventoryTransferAnswer __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// When the field is absent the getter returns 0. AddAmount leaves out an amount of 0 altogether,
  /// so a zero answer and an unset one look the same in the buffer.
  /// </summary>
  public ushort Amount { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }

  public static Offset<InventoryTransferAnswer> CreateInventoryTransferAnswer(FlatBufferBuilder builder,
      ushort amount = 0) {
    builder.StartObject(1);
    InventoryTransferAnswer.AddAmount(builder, amount);
    return InventoryTransferAnswer.EndInventoryTransferAnswer(builder);
  }

  public static void StartInventoryTransferAnswer(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddAmount(FlatBufferBuilder builder, ushort amount) { builder.AddUshort(0, amount, 0); }
  public static Offset<InventoryTransferAnswer> EndInventoryTransferAnswer(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<InventoryTransferAnswer>(o);
  }
}


}
