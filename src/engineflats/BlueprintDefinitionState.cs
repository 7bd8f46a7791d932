namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct BlueprintDefinitionState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static BlueprintDefinitionState GetRootAsBlueprintDefinitionState(ByteBuffer _bb) { return GetRootAsBlueprintDefinitionState(_bb, new BlueprintDefinitionState()); }
  public static BlueprintDefinitionState GetRootAsBlueprintDefinitionState(ByteBuffer _bb, BlueprintDefinitionState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public BlueprintDefinitionState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public ushort ProductType { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }
  public string Name { get { int o = __p.__offset(6); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetNameBytes() { return __p.__vector_as_span<byte>(6); }
#else
  public ArraySegment<byte>? GetNameBytes() { return __p.__vector_as_arraysegment(6); }
#endif
  public byte[] GetNameArray() { return __p.__vector_as_array<byte>(6); }
  public BlueprintDefinitionPhase Phase { get { int o = __p.__offset(8); return o != 0 ? (BlueprintDefinitionPhase)__p.bb.Get(o + __p.bb_pos) : BlueprintDefinitionPhase.DesignPhase; } }
  public BlueprintGridModule? GridModules(int j) { int o = __p.__offset(10); return o != 0 ? (BlueprintGridModule?)(new BlueprintGridModule()).__assign(__p.__vector(o) + j * 6, __p.bb) : null; }
  public int GridModulesLength { get { int o = __p.__offset(10); return o != 0 ? __p.__vector_len(o) : 0; } }
  public ushort CaseModule { get { int o = __p.__offset(12); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }
  public FeatureValue? Features(int j) { int o = __p.__offset(14); return o != 0 ? (FeatureValue?)(new FeatureValue()).__assign(__p.__vector(o) + j * 4, __p.bb) : null; }
  public int FeaturesLength { get { int o = __p.__offset(14); return o != 0 ? __p.__vector_len(o) : 0; } }
  public float MarketAppeal { get { int o = __p.__offset(16); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }

  public static Offset<BlueprintDefinitionState> CreateBlueprintDefinitionState(FlatBufferBuilder builder,
      ushort productType = 0,
      StringOffset nameOffset = default(StringOffset),
      BlueprintDefinitionPhase phase = BlueprintDefinitionPhase.DesignPhase,
      VectorOffset gridModulesOffset = default(VectorOffset),
      ushort caseModule = 0,
      VectorOffset featuresOffset = default(VectorOffset),
      float marketAppeal = 0.0f) {
    builder.StartObject(7);
    BlueprintDefinitionState.AddMarketAppeal(builder, marketAppeal);
    BlueprintDefinitionState.AddFeatures(builder, featuresOffset);
    BlueprintDefinitionState.AddGridModules(builder, gridModulesOffset);
    BlueprintDefinitionState.AddName(builder, nameOffset);
    BlueprintDefinitionState.AddCaseModule(builder, caseModule);
    BlueprintDefinitionState.AddProductType(builder, productType);
    BlueprintDefinitionState.AddPhase(builder, phase);
    return BlueprintDefinitionState.EndBlueprintDefinitionState(builder);
  }

  public static void StartBlueprintDefinitionState(FlatBufferBuilder builder) { builder.StartObject(7); }
  public static void AddProductType(FlatBufferBuilder builder, ushort productType) { builder.AddUshort(0, productType, 0); }
  public static void AddName(FlatBufferBuilder builder, StringOffset nameOffset) { builder.AddOffset(1, nameOffset.Value, 0); }
  public static void AddPhase(FlatBufferBuilder builder, BlueprintDefinitionPhase phase) { builder.AddByte(2, (byte)phase, 0); }
  public static void AddGridModules(FlatBufferBuilder builder, VectorOffset gridModulesOffset) { builder.AddOffset(3, gridModulesOffset.Value, 0); }
  public static void StartGridModulesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(6, numElems, 2); }
  public static void AddCaseModule(FlatBufferBuilder builder, ushort caseModule) { builder.AddUshort(4, caseModule, 0); }
  public static void AddFeatures(FlatBufferBuilder builder, VectorOffset featuresOffset) { builder.AddOffset(5, featuresOffset.Value, 0); }
  public static void StartFeaturesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 2); }
  public static void AddMarketAppeal(FlatBufferBuilder builder, float marketAppeal) { builder.AddFloat(6, marketAppeal, 0.0); }
  public static Offset<BlueprintDefinitionState> EndBlueprintDefinitionState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<BlueprintDefinitionState>(o);
  }
}


}
