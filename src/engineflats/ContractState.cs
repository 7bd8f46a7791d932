/*
 * Reads and writes a contract record as a FlatBuffers table with twelve optional fields. Readers
 * attach a ContractState to a ByteBuffer, either through GetRootAsContractState or through
 * __assign from a parent. Each property looks its field up in the vtable and falls back to a
 * default when the field is absent. Writers either call CreateContractState in one step, or call
 * StartContractState, the Add methods in any order, and then EndContractState. In both paths the
 * WantedFeatures vector must already be finished in the builder before the table is started.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ContractState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ContractState GetRootAsContractState(ByteBuffer _bb) { return GetRootAsContractState(_bb, new ContractState()); }
  /// <summary>
  /// The first four bytes at Position hold the distance from there to the root table, so the table
  /// sits at that value plus Position; for example, Position 0 and a stored 24 put the table at
  /// byte 24. The obj overload lets a caller reuse one struct value.
  /// </summary>
  public static ContractState GetRootAsContractState(ByteBuffer _bb, ContractState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ContractState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// __offset takes the vtable slot 4 + 2 × field id and yields 0 when the field was not written,
  /// which here returns CallForBids; FromCompany, field 11, therefore uses slot 26.
  /// </summary>
  public ContractPhase Phase { get { int o = __p.__offset(4); return o != 0 ? (ContractPhase)__p.bb.Get(o + __p.bb_pos) : ContractPhase.CallForBids; } }
  public ushort WantedAmount { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }
  public ushort CurrentAmount { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }
  public ushort ReadyAmount { get { int o = __p.__offset(10); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }
  public float StartDay { get { int o = __p.__offset(12); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  public float DurationDays { get { int o = __p.__offset(14); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  public uint Reward { get { int o = __p.__offset(16); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  public uint Penalty { get { int o = __p.__offset(18); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  public ushort ProductionTimeline { get { int o = __p.__offset(20); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }
  /// <summary>
  /// Any nonzero stored byte reads as true.
  /// </summary>
  public bool Archived { get { int o = __p.__offset(22); return o != 0 ? 0!=__p.bb.Get(o + __p.bb_pos) : false; } }
  /// <summary>
  /// Each FeatureValue is a 4-byte struct stored inline, so element j starts j × 4 bytes after the
  /// vector start. The result is null only when the whole vector is absent; j must stay below
  /// WantedFeaturesLength because the index is not checked.
  /// </summary>
  public FeatureValue? WantedFeatures(int j) { int o = __p.__offset(24); return o != 0 ? (FeatureValue?)(new FeatureValue()).__assign(__p.__vector(o) + j * 4, __p.bb) : null; }
  public int WantedFeaturesLength { get { int o = __p.__offset(24); return o != 0 ? __p.__vector_len(o) : 0; } }
  public uint FromCompany { get { int o = __p.__offset(26); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }

  public static Offset<ContractState> CreateContractState(FlatBufferBuilder builder,
      ContractPhase phase = ContractPhase.CallForBids,
      ushort wantedAmount = 0,
      ushort currentAmount = 0,
      ushort readyAmount = 0,
      float startDay = 0.0f,
      float durationDays = 0.0f,
      uint reward = 0,
      uint penalty = 0,
      ushort productionTimeline = 0,
      bool archived = false,
      VectorOffset wantedFeaturesOffset = default(VectorOffset),
      uint fromCompany = 0) {
    // Fields are added largest first: the 4-byte values and the vector offset, then the floats,
    // then the 2-byte values, then the 1-byte values, which keeps alignment padding low. Since
    // each Add passes a default, a value equal to it is left out and reads back as that default.
    builder.StartObject(12);
    ContractState.AddFromCompany(builder, fromCompany);
    ContractState.AddWantedFeatures(builder, wantedFeaturesOffset);
    ContractState.AddPenalty(builder, penalty);
    ContractState.AddReward(builder, reward);
    ContractState.AddDurationDays(builder, durationDays);
    ContractState.AddStartDay(builder, startDay);
    ContractState.AddProductionTimeline(builder, productionTimeline);
    ContractState.AddReadyAmount(builder, readyAmount);
    ContractState.AddCurrentAmount(builder, currentAmount);
    ContractState.AddWantedAmount(builder, wantedAmount);
    ContractState.AddArchived(builder, archived);
    ContractState.AddPhase(builder, phase);
    return ContractState.EndContractState(builder);
  }

  public static void StartContractState(FlatBufferBuilder builder) { builder.StartObject(12); }
  public static void AddPhase(FlatBufferBuilder builder, ContractPhase phase) { builder.AddByte(0, (byte)phase, 0); }
  public static void AddWantedAmount(FlatBufferBuilder builder, ushort wantedAmount) { builder.AddUshort(1, wantedAmount, 0); }
  public static void AddCurrentAmount(FlatBufferBuilder builder, ushort currentAmount) { builder.AddUshort(2, currentAmount, 0); }
  public static void AddReadyAmount(FlatBufferBuilder builder, ushort readyAmount) { builder.AddUshort(3, readyAmount, 0); }
  public static void AddStartDay(FlatBufferBuilder builder, float startDay) { builder.AddFloat(4, startDay, 0.0); }
  public static void AddDurationDays(FlatBufferBuilder builder, float durationDays) { builder.AddFloat(5, durationDays, 0.0); }
  public static void AddReward(FlatBufferBuilder builder, uint reward) { builder.AddUint(6, reward, 0); }
  public static void AddPenalty(FlatBufferBuilder builder, uint penalty) { builder.AddUint(7, penalty, 0); }
  public static void AddProductionTimeline(FlatBufferBuilder builder, ushort productionTimeline) { builder.AddUshort(8, productionTimeline, 0); }
  public static void AddArchived(FlatBufferBuilder builder, bool archived) { builder.AddBool(9, archived, false); }
  public static void AddWantedFeatures(FlatBufferBuilder builder, VectorOffset wantedFeaturesOffset) { builder.AddOffset(10, wantedFeaturesOffset.Value, 0); }
  /// <summary>
  /// Opens a vector of 4-byte elements aligned to 2; elements go in last to first, and the offset
  /// from EndVector is then passed to AddWantedFeatures.
  /// </summary>
  public static void StartWantedFeaturesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 2); }
  public static void AddFromCompany(FlatBufferBuilder builder, uint fromCompany) { builder.AddUint(11, fromCompany, 0); }
  public static Offset<ContractState> EndContractState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ContractState>(o);
  }
}


}
