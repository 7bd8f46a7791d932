/*
 * Reads and writes a FlatBuffers table that pairs a uint BlueprintID with a BlueprintLook struct.
 * A reader gets 0 when the ID is missing and null when the look is missing. A writer calls
 * StartChangeBlueprintLookMessage, then adds the fields, then calls EndChangeBlueprintLookMessage.
 * The BlueprintLook struct has to be created just before AddLook.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ChangeBlueprintLookMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ChangeBlueprintLookMessage GetRootAsChangeBlueprintLookMessage(ByteBuffer _bb) { return GetRootAsChangeBlueprintLookMessage(_bb, new ChangeBlueprintLookMessage()); }
  public static ChangeBlueprintLookMessage GetRootAsChangeBlueprintLookMessage(ByteBuffer _bb, ChangeBlueprintLookMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ChangeBlueprintLookMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public uint BlueprintID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  /// <summary>
  /// The struct is read in place from the buffer at the table position plus the field offset; no
  /// separate copy of the data is made.
  /// </summary>
  public BlueprintLook? Look { get { int o = __p.__offset(6); return o != 0 ? (BlueprintLook?)(new BlueprintLook()).__assign(o + __p.bb_pos, __p.bb) : null; } }

  public static void StartChangeBlueprintLookMessage(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddBlueprintID(FlatBufferBuilder builder, uint blueprintID) { builder.AddUint(0, blueprintID, 0); }
  /// <summary>
  /// Slot 1 maps to vtable offset 4 + 2*1 = 6, which matches the Look getter.
  /// </summary>
  public static void AddLook(FlatBufferBuilder builder, Offset<BlueprintLook> lookOffset) { builder.AddStruct(1, lookOffset.Value, 0); }
  public static Offset<ChangeBlueprintLookMessage> EndChangeBlueprintLookMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ChangeBlueprintLookMessage>(o);
  }
}


}
