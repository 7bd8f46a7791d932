namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct SetBlueprintSettings : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static SetBlueprintSettings GetRootAsSetBlueprintSettings(ByteBuffer _bb) { return GetRootAsSetBlueprintSettings(_bb, new SetBlueprintSettings()); }
  public static SetBlueprintSettings GetRootAsSetBlueprintSettings(ByteBuffer _bb, SetBlueprintSettings obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public SetBlueprintSettings __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public uint BlueprintID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  public string Name { get { int o = __p.__offset(6); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetNameBytes() { return __p.__vector_as_span<byte>(6); }
#else
  public ArraySegment<byte>? GetNameBytes() { return __p.__vector_as_arraysegment(6); }
#endif
  public byte[] GetNameArray() { return __p.__vector_as_array<byte>(6); }
  public ushort CaseModuleID { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }

  public static Offset<SetBlueprintSettings> CreateSetBlueprintSettings(FlatBufferBuilder builder,
      uint blueprintID = 0,
      StringOffset nameOffset = default(StringOffset),
      ushort caseModuleID = 0) {
    builder.StartObject(3);
    SetBlueprintSettings.AddName(builder, nameOffset);
    SetBlueprintSettings.AddBlueprintID(builder, blueprintID);
    SetBlueprintSettings.AddCaseModuleID(builder, caseModuleID);
    return SetBlueprintSettings.EndSetBlueprintSettings(builder);
  }

  public static void StartSetBlueprintSettings(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddBlueprintID(FlatBufferBuilder builder, uint blueprintID) { builder.AddUint(0, blueprintID, 0); }
  public static void AddName(FlatBufferBuilder builder, StringOffset nameOffset) { builder.AddOffset(1, nameOffset.Value, 0); }
  public static void AddCaseModuleID(FlatBufferBuilder builder, ushort caseModuleID) { builder.AddUshort(2, caseModuleID, 0); }
  public static Offset<SetBlueprintSettings> EndSetBlueprintSettings(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<SetBlueprintSettings>(o);
  }
}


}
