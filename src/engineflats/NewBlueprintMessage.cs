/*
 * Carries one unsigned 16-bit product type ID in a FlatBuffers table. It is built with Start,
 * AddProductTypeID and End on a builder and read back through GetRootAsNewBlueprintMessage.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct NewBlueprintMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static NewBlueprintMessage GetRootAsNewBlueprintMessage(ByteBuffer _bb) { return GetRootAsNewBlueprintMessage(_bb, new NewBlueprintMessage()); }
  /// <summary>
  /// Reads the root offset at Position and adds it to Position to find the table.
  /// </summary>
  public static NewBlueprintMessage GetRootAsNewBlueprintMessage(ByteBuffer _bb, NewBlueprintMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public NewBlueprintMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// The ID ranges from 0 to 65535. When the field is absent, the getter returns 0.
  /// </summary>
  public ushort ProductTypeID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }

  public static Offset<NewBlueprintMessage> CreateNewBlueprintMessage(FlatBufferBuilder builder,
      ushort productTypeID = 0) {
    builder.StartObject(1);
    NewBlueprintMessage.AddProductTypeID(builder, productTypeID);
    return NewBlueprintMessage.EndNewBlueprintMessage(builder);
  }

  public static void StartNewBlueprintMessage(FlatBufferBuilder builder) { builder.StartObject(1); }
  /// <summary>
  /// An ID of 0 equals the default and is not stored, so it reads back through the absent-field
  /// path with the same value.
  /// </summary>
  public static void AddProductTypeID(FlatBufferBuilder builder, ushort productTypeID) { builder.AddUshort(0, productTypeID, 0); }
  public static Offset<NewBlueprintMessage> EndNewBlueprintMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<NewBlueprintMessage>(o);
  }
}


}
