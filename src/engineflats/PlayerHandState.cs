/*
 * Holds a reference to one InventorySlot table inside a FlatBuffers table. The slot table must be
 * fully written on the builder before StartPlayerHandState, because the builder refuses nested
 * objects. Its offset is then stored here.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct PlayerHandState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static PlayerHandState GetRootAsPlayerHandState(ByteBuffer _bb) { return GetRootAsPlayerHandState(_bb, new PlayerHandState()); }
  public static PlayerHandState GetRootAsPlayerHandState(ByteBuffer _bb, PlayerHandState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public PlayerHandState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// The field holds a relative offset, so __indirect follows it to the InventorySlot table. If the
  /// field is absent, the result is null rather than an empty slot.
  /// </summary>
  public InventorySlot? Slot { get { int o = __p.__offset(4); return o != 0 ? (InventorySlot?)(new InventorySlot()).__assign(__p.__indirect(o + __p.bb_pos), __p.bb) : null; } }

  public static Offset<PlayerHandState> CreatePlayerHandState(FlatBufferBuilder builder,
      Offset<InventorySlot> slotOffset = default(Offset<InventorySlot>)) {
    builder.StartObject(1);
    PlayerHandState.AddSlot(builder, slotOffset);
    return PlayerHandState.EndPlayerHandState(builder);
  }

  public static void StartPlayerHandState(FlatBufferBuilder builder) { builder.StartObject(1); }
  /// <summary>
  /// A default offset of 0 is skipped, which leaves Slot null on read.
  /// </summary>
  public static void AddSlot(FlatBufferBuilder builder, Offset<InventorySlot> slotOffset) { builder.AddOffset(0, slotOffset.Value, 0); }
  public static Offset<PlayerHandState> EndPlayerHandState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<PlayerHandState>(o);
  }
};


}
