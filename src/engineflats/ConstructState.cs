/*
 * Names the buildable object to construct with a single ushort in a FlatBuffers table.
 * GetRootAsConstructState reads the root offset at the buffer's Position. CreateConstructState
 * writes the field and closes the table in one call.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ConstructState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ConstructState GetRootAsConstructState(ByteBuffer _bb) { return GetRootAsConstructState(_bb, new ConstructState()); }
  public static ConstructState GetRootAsConstructState(ByteBuffer _bb, ConstructState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ConstructState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public ushort BuildableObjectID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }

  public static Offset<ConstructState> CreateConstructState(FlatBufferBuilder builder,
      ushort buildableObjectID = 0) {
    builder.StartObject(1);
    ConstructState.AddBuildableObjectID(builder, buildableObjectID);
    return ConstructState.EndConstructState(builder);
  }

  public static void StartConstructState(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddBuildableObjectID(FlatBufferBuilder builder, ushort buildableObjectID) { builder.AddUshort(0, buildableObjectID, 0); }
  /// <summary>
  /// EndObject writes the vtable and returns the table's position measured from the buffer end. The
  /// typed Offset wraps that position so it can be passed to a parent table or to Finish.
  /// </summary>
  public static Offset<ConstructState> EndConstructState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ConstructState>(o);
  }
}


}
