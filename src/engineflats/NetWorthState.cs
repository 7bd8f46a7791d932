/*
 * Holds five float worth figures in one FlatBuffers table, read from a shared buffer on access and
 * written through a builder. Each property maps to one slot, from AccountBalanceWorth at slot 0 to
 * ResearchWorth at slot 4, and the matching Add method writes that same slot. Writers must call
 * StartNetWorthState, any Add methods, then EndNetWorthState on one builder.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct NetWorthState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static NetWorthState GetRootAsNetWorthState(ByteBuffer _bb) { return GetRootAsNetWorthState(_bb, new NetWorthState()); }
  /// <summary>
  /// Follows the root offset stored at the buffer's current position. The value in obj is copied,
  /// so callers must keep the returned struct.
  /// </summary>
  public static NetWorthState GetRootAsNetWorthState(ByteBuffer _bb, NetWorthState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public NetWorthState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// The vtable offset is 4 plus twice the slot id, so slot 4 (ResearchWorth) sits at 12. A field
  /// that is missing, or was zero when written, reads back as 0.
  /// </summary>
  public float AccountBalanceWorth { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  public float MaterialAssetsWorth { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  public float ProductStorageWorth { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  public float MachineAssetsWorth { get { int o = __p.__offset(10); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  public float ResearchWorth { get { int o = __p.__offset(12); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }

  public static Offset<NetWorthState> CreateNetWorthState(FlatBufferBuilder builder,
      float accountBalanceWorth = 0.0f,
      float materialAssetsWorth = 0.0f,
      float productStorageWorth = 0.0f,
      float machineAssetsWorth = 0.0f,
      float researchWorth = 0.0f) {
    // All five fields are four bytes, so adding them in reverse order does not change padding. A
    // call with every value at zero writes no field, and every getter then returns 0.
    builder.StartObject(5);
    NetWorthState.AddResearchWorth(builder, researchWorth);
    NetWorthState.AddMachineAssetsWorth(builder, machineAssetsWorth);
    NetWorthState.AddProductStorageWorth(builder, productStorageWorth);
    NetWorthState.AddMaterialAssetsWorth(builder, materialAssetsWorth);
    NetWorthState.AddAccountBalanceWorth(builder, accountBalanceWorth);
    return NetWorthState.EndNetWorthState(builder);
  }

  public static void StartNetWorthState(FlatBufferBuilder builder) { builder.StartObject(5); }
  /// <summary>
  /// With a default of 0.0, a balance of exactly zero is left out of the buffer, and readers cannot
  /// tell it from an unset field.
  /// </summary>
  public static void AddAccountBalanceWorth(FlatBufferBuilder builder, float accountBalanceWorth) { builder.AddFloat(0, accountBalanceWorth, 0.0); }
  public static void AddMaterialAssetsWorth(FlatBufferBuilder builder, float materialAssetsWorth) { builder.AddFloat(1, materialAssetsWorth, 0.0); }
  public static void AddProductStorageWorth(FlatBufferBuilder builder, float productStorageWorth) { builder.AddFloat(2, productStorageWorth, 0.0); }
  public static void AddMachineAssetsWorth(FlatBufferBuilder builder, float machineAssetsWorth) { builder.AddFloat(3, machineAssetsWorth, 0.0); }
  public static void AddResearchWorth(FlatBufferBuilder builder, float researchWorth) { builder.AddFloat(4, researchWorth, 0.0); }
  public static Offset<NetWorthState> EndNetWorthState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<NetWorthState>(o);
  }
}


}
