/*
 * Sets a node on an entity's interface: the entity id, a node index and an optional Coordinate2
 * position stored inline as a struct. There is no one-call Create method. A writer opens the
 * object with Start, adds the fields and closes it with End.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct SetInterfaceNodeMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static SetInterfaceNodeMessage GetRootAsSetInterfaceNodeMessage(ByteBuffer _bb) { return GetRootAsSetInterfaceNodeMessage(_bb, new SetInterfaceNodeMessage()); }
  public static SetInterfaceNodeMessage GetRootAsSetInterfaceNodeMessage(ByteBuffer _bb, SetInterfaceNodeMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public SetInterfaceNodeMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public uint EntityID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  public byte NodeIndex { get { int o = __p.__offset(6); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }
  /// <summary>
  /// Returns null when the field is absent. Otherwise the Coordinate2 view points at the struct's
  /// bytes inside this table, in the same buffer.
  /// </summary>
  public Coordinate2? Position { get { int o = __p.__offset(8); return o != 0 ? (Coordinate2?)(new Coordinate2()).__assign(o + __p.bb_pos, __p.bb) : null; } }

  public static void StartSetInterfaceNodeMessage(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddEntityID(FlatBufferBuilder builder, uint entityID) { builder.AddUint(0, entityID, 0); }
  public static void AddNodeIndex(FlatBufferBuilder builder, byte nodeIndex) { builder.AddByte(1, nodeIndex, 0); }
  /// <summary>
  /// AddStruct expects the struct to have just been written into the builder while this object is
  /// open. Build the Coordinate2 right before this call, not before StartSetInterfaceNodeMessage.
  /// </summary>
  public static void AddPosition(FlatBufferBuilder builder, Offset<Coordinate2> positionOffset) { builder.AddStruct(2, positionOffset.Value, 0); }
  public static Offset<SetInterfaceNodeMessage> EndSetInterfaceNodeMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<SetInterfaceNodeMessage>(o);
  }
}


}
