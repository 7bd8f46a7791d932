/*
 * Reads and writes a FlatBuffers table whose only field is a BlueprintLook struct stored inline in
 * slot 0. Readers wrap a buffer through GetRootAsBlueprintLookState or __assign. Writers call
 * Start, AddLook and then End on the same builder, in that order.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct BlueprintLookState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static BlueprintLookState GetRootAsBlueprintLookState(ByteBuffer _bb) { return GetRootAsBlueprintLookState(_bb, new BlueprintLookState()); }
  public static BlueprintLookState GetRootAsBlueprintLookState(ByteBuffer _bb, BlueprintLookState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public BlueprintLookState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Returns null when vtable slot 0 is empty, so an absent look can be told apart from a zeroed
  /// one.
  /// </summary>
  public BlueprintLook? Look { get { int o = __p.__offset(4); return o != 0 ? (BlueprintLook?)(new BlueprintLook()).__assign(o + __p.bb_pos, __p.bb) : null; } }

  public static void StartBlueprintLookState(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddLook(FlatBufferBuilder builder, Offset<BlueprintLook> lookOffset) { builder.AddStruct(0, lookOffset.Value, 0); }
  public static Offset<BlueprintLookState> EndBlueprintLookState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<BlueprintLookState>(o);
  }
}


}
