/*
 * Tells the engine which material an object should order, using a four-byte object id and a
 * two-byte material id in a FlatBuffers table. The table is viewed in place when read and built
 * inside one open builder object when written.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct SetMaterialOrderMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static SetMaterialOrderMessage GetRootAsSetMaterialOrderMessage(ByteBuffer _bb) { return GetRootAsSetMaterialOrderMessage(_bb, new SetMaterialOrderMessage()); }
  /// <summary>
  /// Reads the root offset at Position and adds Position to it. For Position 8 and a stored 20, the
  /// table starts at byte 28.
  /// </summary>
  public static SetMaterialOrderMessage GetRootAsSetMaterialOrderMessage(ByteBuffer _bb, SetMaterialOrderMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public SetMaterialOrderMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public uint ObjectID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  /// <summary>
  /// Material ids range from 0 to 65535. An absent field reads as 0, the same as an explicit 0.
  /// </summary>
  public ushort MaterialID { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }

  public static Offset<SetMaterialOrderMessage> CreateSetMaterialOrderMessage(FlatBufferBuilder builder,
      uint objectID = 0,
      ushort materialID = 0) {
    builder.StartObject(2);
    // The uint goes in before the ushort, the largest-first order that avoids padding between the
    // two.
    SetMaterialOrderMessage.AddObjectID(builder, objectID);
    SetMaterialOrderMessage.AddMaterialID(builder, materialID);
    return SetMaterialOrderMessage.EndSetMaterialOrderMessage(builder);
  }

  public static void StartSetMaterialOrderMessage(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddObjectID(FlatBufferBuilder builder, uint objectID) { builder.AddUint(0, objectID, 0); }
  public static void AddMaterialID(FlatBufferBuilder builder, ushort materialID) { builder.AddUshort(1, materialID, 0); }
  public static Offset<SetMaterialOrderMessage> EndSetMaterialOrderMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<SetMaterialOrderMessage>(o);
  }
};


}
