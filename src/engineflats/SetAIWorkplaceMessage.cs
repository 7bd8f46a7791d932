/*
 * Pairs an AI entity id with a one-byte tile index in a FlatBuffers table. The table is read in
 * place from a ByteBuffer and written through an open FlatBufferBuilder.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct SetAIWorkplaceMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static SetAIWorkplaceMessage GetRootAsSetAIWorkplaceMessage(ByteBuffer _bb) { return GetRootAsSetAIWorkplaceMessage(_bb, new SetAIWorkplaceMessage()); }
  /// <summary>
  /// Resolves the root offset stored at the buffer's Position, relative to Position, to find where
  /// the table begins.
  /// </summary>
  public static SetAIWorkplaceMessage GetRootAsSetAIWorkplaceMessage(ByteBuffer _bb, SetAIWorkplaceMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public SetAIWorkplaceMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public uint AIEntityID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  /// <summary>
  /// The tile index spans 0 to 255. A missing field reads as 0, which cannot be told apart from
  /// tile 0.
  /// </summary>
  public byte TileIndex { get { int o = __p.__offset(6); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }

  public static Offset<SetAIWorkplaceMessage> CreateSetAIWorkplaceMessage(FlatBufferBuilder builder,
      uint aIEntityID = 0,
      byte tileIndex = 0) {
    builder.StartObject(2);
    // The uint is added before the byte, following the largest-first placement. Swapping the two
    // calls leaves the values readers get unchanged.
    SetAIWorkplaceMessage.AddAIEntityID(builder, aIEntityID);
    SetAIWorkplaceMessage.AddTileIndex(builder, tileIndex);
    return SetAIWorkplaceMessage.EndSetAIWorkplaceMessage(builder);
  }

  public static void StartSetAIWorkplaceMessage(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddAIEntityID(FlatBufferBuilder builder, uint aIEntityID) { builder.AddUint(0, aIEntityID, 0); }
  public static void AddTileIndex(FlatBufferBuilder builder, byte tileIndex) { builder.AddByte(1, tileIndex, 0); }
  public static Offset<SetAIWorkplaceMessage> EndSetAIWorkplaceMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<SetAIWorkplaceMessage>(o);
  }
}


}
