/*
 * Holds a crafter's selected module, a start time and duration, its current mode, and a vector of
 * ModuleCraftingDuration structs. The struct vector must be finished before the table starts.
 * CreateCrafterState then adds the vector offset first and the fields by falling size, and
 * EndCrafterState closes the five-slot table.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct CrafterState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static CrafterState GetRootAsCrafterState(ByteBuffer _bb) { return GetRootAsCrafterState(_bb, new CrafterState()); }
  public static CrafterState GetRootAsCrafterState(ByteBuffer _bb, CrafterState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public CrafterState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// A SelectedModule of 0 is not written and reads back as 0.
  /// </summary>
  public ushort SelectedModule { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }
  public float StartTime { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  public float Duration { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }
  /// <summary>
  /// An unwritten mode reads as CrafterMode.Idle; AddCurrentMode skips a mode whose byte value is
  /// 0.
  /// </summary>
  public CrafterMode CurrentMode { get { int o = __p.__offset(10); return o != 0 ? (CrafterMode)__p.bb.Get(o + __p.bb_pos) : CrafterMode.Idle; } }
  /// <summary>
  /// Entries are 12-byte inline structs, so entry j starts at vector start + j × 12. j must be
  /// below PossibleModulesLength, and null means the vector is absent.
  /// </summary>
  public ModuleCraftingDuration? PossibleModules(int j) { int o = __p.__offset(12); return o != 0 ? (ModuleCraftingDuration?)(new ModuleCraftingDuration()).__assign(__p.__vector(o) + j * 12, __p.bb) : null; }
  public int PossibleModulesLength { get { int o = __p.__offset(12); return o != 0 ? __p.__vector_len(o) : 0; } }

  public static Offset<CrafterState> CreateCrafterState(FlatBufferBuilder builder,
      ushort selectedModule = 0,
      float startTime = 0.0f,
      float duration = 0.0f,
      CrafterMode currentMode = CrafterMode.Idle,
      VectorOffset possibleModulesOffset = default(VectorOffset)) {
    // Five slots cover ids 0 to 4; adding order does not change the ids, which come from the Add
    // methods.
    builder.StartObject(5);
    CrafterState.AddPossibleModules(builder, possibleModulesOffset);
    CrafterState.AddDuration(builder, duration);
    CrafterState.AddStartTime(builder, startTime);
    CrafterState.AddSelectedModule(builder, selectedModule);
    CrafterState.AddCurrentMode(builder, currentMode);
    return CrafterState.EndCrafterState(builder);
  }

  public static void StartCrafterState(FlatBufferBuilder builder) { builder.StartObject(5); }
  public static void AddSelectedModule(FlatBufferBuilder builder, ushort selectedModule) { builder.AddUshort(0, selectedModule, 0); }
  public static void AddStartTime(FlatBufferBuilder builder, float startTime) { builder.AddFloat(1, startTime, 0.0); }
  public static void AddDuration(FlatBufferBuilder builder, float duration) { builder.AddFloat(2, duration, 0.0); }
  public static void AddCurrentMode(FlatBufferBuilder builder, CrafterMode currentMode) { builder.AddByte(3, (byte)currentMode, 0); }
  public static void AddPossibleModules(FlatBufferBuilder builder, VectorOffset possibleModulesOffset) { builder.AddOffset(4, possibleModulesOffset.Value, 0); }
  /// <summary>
  /// Size 12 and alignment 4 must agree with the ModuleCraftingDuration layout that PossibleModules
  /// reads.
  /// </summary>
  public static void StartPossibleModulesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(12, numElems, 4); }
  public static Offset<CrafterState> EndCrafterState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<CrafterState>(o);
  }
}


}
