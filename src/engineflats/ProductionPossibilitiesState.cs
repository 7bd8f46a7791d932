namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ProductionPossibilitiesState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ProductionPossibilitiesState GetRootAsProductionPossibilitiesState(ByteBuffer _bb) { return GetRootAsProductionPossibilitiesState(_bb, new ProductionPossibilitiesState()); }
  public static ProductionPossibilitiesState GetRootAsProductionPossibilitiesState(ByteBuffer _bb, ProductionPossibilitiesState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ProductionPossibilitiesState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public ushort PossibleMaterialTypes(int j) { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUshort(__p.__vector(o) + j * 2) : (ushort)0; }
  public int PossibleMaterialTypesLength { get { int o = __p.__offset(4); return o != 0 ? __p.__vector_len(o) : 0; } }
#if ENABLE_SPAN_T
  public Span<ushort> GetPossibleMaterialTypesBytes() { int o = __p.__offset(4); return o != 0 ? __p.__vector_as_span<ushort>(o, 2) : new Span<ushort>(); }
#else
  public ArraySegment<byte>? GetPossibleMaterialTypesBytes() { return __p.__vector_as_arraysegment(4); }
#endif
  public ushort[] GetPossibleMaterialTypesArray() { return __p.__vector_as_array<ushort>(4); }
  public ushort PossibleModuleTypes(int j) { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUshort(__p.__vector(o) + j * 2) : (ushort)0; }
  public int PossibleModuleTypesLength { get { int o = __p.__offset(6); return o != 0 ? __p.__vector_len(o) : 0; } }
#if ENABLE_SPAN_T
  public Span<ushort> GetPossibleModuleTypesBytes() { int o = __p.__offset(6); return o != 0 ? __p.__vector_as_span<ushort>(o, 2) : new Span<ushort>(); }
#else
  public ArraySegment<byte>? GetPossibleModuleTypesBytes() { return __p.__vector_as_arraysegment(6); }
#endif
  public ushort[] GetPossibleModuleTypesArray() { return __p.__vector_as_array<ushort>(6); }
  public ushort PossibleProductTypes(int j) { int o = __p.__offset(8); return o != 0 ? __p.bb.GetUshort(__p.__vector(o) + j * 2) : (ushort)0; }
  public int PossibleProductTypesLength { get { int o = __p.__offset(8); return o != 0 ? __p.__vector_len(o) : 0; } }
#if ENABLE_SPAN_T
  public Span<ushort> GetPossibleProductTypesBytes() { int o = __p.__offset(8); return o != 0 ? __p.__vector_as_span<ushort>(o, 2) : new Span<ushort>(); }
#else
  public ArraySegment<byte>? GetPossibleProductTypesBytes() { return __p.__vector_as_arraysegment(8); }
#endif
  public ushort[] GetPossibleProductTypesArray() { return __p.__vector_as_array<ushort>(8); }

  public static Offset<ProductionPossibilitiesState> CreateProductionPossibilitiesState(FlatBufferBuilder builder,
      VectorOffset possibleMaterialTypesOffset = default(VectorOffset),
      VectorOffset possibleModuleTypesOffset = default(VectorOffset),
      VectorOffset possibleProductTypesOffset = default(VectorOffset)) {
    builder.StartObject(3);
    ProductionPossibilitiesState.AddPossibleProductTypes(builder, possibleProductTypesOffset);
    ProductionPossibilitiesState.AddPossibleModuleTypes(builder, possibleModuleTypesOffset);
    ProductionPossibilitiesState.AddPossibleMaterialTypes(builder, possibleMaterialTypesOffset);
    return ProductionPossibilitiesState.EndProductionPossibilitiesState(builder);
  }

  public static void StartProductionPossibilitiesState(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddPossibleMaterialTypes(FlatBufferBuilder builder, VectorOffset possibleMaterialTypesOffset) { builder.AddOffset(0, possibleMaterialTypesOffset.Value, 0); }
  public static VectorOffset CreatePossibleMaterialTypesVector(FlatBufferBuilder builder, ushort[] data) { builder.StartVector(2, data.Length, 2); for (int i = data.Length - 1; i >= 0; i--) builder.AddUshort(data[i]); return builder.EndVector(); }
  public static void StartPossibleMaterialTypesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(2, numElems, 2); }
  public static void AddPossibleModuleTypes(FlatBufferBuilder builder, VectorOffset possibleModuleTypesOffset) { builder.AddOffset(1, possibleModuleTypesOffset.Value, 0); }
  public static VectorOffset CreatePossibleModuleTypesVector(FlatBufferBuilder builder, ushort[] data) { builder.StartVector(2, data.Length, 2); for (int i = data.Length - 1; i >= 0; i--) builder.AddUshort(data[i]); return builder.EndVector(); }
  public static void StartPossibleModuleTypesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(2, numElems, 2); }
  public static void AddPossibleProductTypes(FlatBufferBuilder builder, VectorOffset possibleProductTypesOffset) { builder.AddOffset(2, possibleProductTypesOffset.Value, 0); }
  public static VectorOffset CreatePossibleProductTypesVector(FlatBufferBuilder builder, ushort[] data) { builder.StartVector(2, data.Length, 2); for (int i = data.Length - 1; i >= 0; i--) builder.AddUshort(data[i]); return builder.EndVector(); }
  public static void StartPossibleProductTypesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(2, numElems, 2); }
  public static Offset<ProductionPossibilitiesState> EndProductionPossibilitiesState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ProductionPossibilitiesState>(o);
  }
}


}
