namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct CreateWorkplaceMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static CreateWorkplaceMessage GetRootAsCreateWorkplaceMessage(ByteBuffer _bb) { return GetRootAsCreateWorkplaceMessage(_bb, new CreateWorkplaceMessage()); }
  public static CreateWorkplaceMessage GetRootAsCreateWorkplaceMessage(ByteBuffer _bb, CreateWorkplaceMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public CreateWorkplaceMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public string Name { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetNameBytes() { return __p.__vector_as_span<byte>(4); }
#else
  public ArraySegment<byte>? GetNameBytes() { return __p.__vector_as_arraysegment(4); }
#endif
  public byte[] GetNameArray() { return __p.__vector_as_array<byte>(4); }
  public Coordinate2? Position { get { int o = __p.__offset(6); return o != 0 ? (Coordinate2?)(new Coordinate2()).__assign(o + __p.bb_pos, __p.bb) : null; } }
  public Coordinate2? Dimensions { get { int o = __p.__offset(8); return o != 0 ? (Coordinate2?)(new Coordinate2()).__assign(o + __p.bb_pos, __p.bb) : null; } }
  public WorkplaceType WorkType { get { int o = __p.__offset(10); return o != 0 ? (WorkplaceType)__p.bb.Get(o + __p.bb_pos) : WorkplaceType.CraftingWorkplace; } }

  public static void StartCreateWorkplaceMessage(FlatBufferBuilder builder) { builder.StartObject(4); }
  /// <summary>
  /// The string must be created before StartCreateWorkplaceMessage.
  /// </summary>
  public static void AddName(FlatBufferBuilder builder, StringOffset nameOffset) { builder.AddOffset(0, nameOffset.Value, 0); }
  public static void AddPosition(FlatBufferBuilder builder, Offset<Coordinate2> positionOffset) { builder.AddStruct(1, positionOffset.Value, 0); }
  public static void AddDimensions(FlatBufferBuilder builder, Offset<Coordinate2> dimensionsOffset) { builder.AddStruct(2, dimensionsOffset.Value, 0); }
  public static void AddWorkType(FlatBufferBuilder builder, WorkplaceType workType) { builder.AddByte(3, (byte)workType, 0); }
  public static Offset<CreateWorkplaceMessage> EndCreateWorkplaceMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<CreateWorkplaceMessage>(o);
  }
}


}
