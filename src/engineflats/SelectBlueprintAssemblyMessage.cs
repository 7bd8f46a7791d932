/*
 * Carries two unsigned ids, an assembly machine and a blueprint, as a FlatBuffers table. Reading
 * maps a view onto the buffer without pulling fields out ahead of time. Writing goes through the
 * builder between StartObject(2) and EndObject, so both Add calls must fall inside that window.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct SelectBlueprintAssemblyMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static SelectBlueprintAssemblyMessage GetRootAsSelectBlueprintAssemblyMessage(ByteBuffer _bb) { return GetRootAsSelectBlueprintAssemblyMessage(_bb, new SelectBlueprintAssemblyMessage()); }
  /// <summary>
  /// The int at the buffer's Position is the root table's offset, counted from Position. With
  /// Position 0 and a stored 16, the view starts at byte 16.
  /// </summary>
  public static SelectBlueprintAssemblyMessage GetRootAsSelectBlueprintAssemblyMessage(ByteBuffer _bb, SelectBlueprintAssemblyMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public SelectBlueprintAssemblyMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Vtable offset 4 is field 0. When __offset returns 0 the field was never written, and the id
  /// reads as 0.
  /// </summary>
  public uint AssemblyMachineID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  public uint BlueprintID { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }

  public static Offset<SelectBlueprintAssemblyMessage> CreateSelectBlueprintAssemblyMessage(FlatBufferBuilder builder,
      uint assemblyMachineID = 0,
      uint blueprintID = 0) {
    builder.StartObject(2);
    // Both fields are uint, so adding BlueprintID first changes only where the bytes sit, not what
    // readers get back.
    SelectBlueprintAssemblyMessage.AddBlueprintID(builder, blueprintID);
    SelectBlueprintAssemblyMessage.AddAssemblyMachineID(builder, assemblyMachineID);
    return SelectBlueprintAssemblyMessage.EndSelectBlueprintAssemblyMessage(builder);
  }

  public static void StartSelectBlueprintAssemblyMessage(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddAssemblyMachineID(FlatBufferBuilder builder, uint assemblyMachineID) { builder.AddUint(0, assemblyMachineID, 0); }
  public static void AddBlueprintID(FlatBufferBuilder builder, uint blueprintID) { builder.AddUint(1, blueprintID, 0); }
  public static Offset<SelectBlueprintAssemblyMessage> EndSelectBlueprintAssemblyMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<SelectBlueprintAssemblyMessage>(o);
  }
}


}
