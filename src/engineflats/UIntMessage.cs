/*
 * Stores a single unsigned 32-bit value in a FlatBuffers table. UintData reads it, and
 * CreateUIntMessage or the Start/Add/End sequence writes it.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct UIntMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static UIntMessage GetRootAsUIntMessage(ByteBuffer _bb) { return GetRootAsUIntMessage(_bb, new UIntMessage()); }
  public static UIntMessage GetRootAsUIntMessage(ByteBuffer _bb, UIntMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public UIntMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Example: after CreateUIntMessage(builder, 0), AddUint skips the field because 0 equals the
  /// default. The slot at vtable offset 4 stays 0, so UintData takes the default branch and returns
  /// 0.
  /// </summary>
  public uint UintData { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }

  public static Offset<UIntMessage> CreateUIntMessage(FlatBufferBuilder builder,
      uint uintData = 0) {
    builder.StartObject(1);
    UIntMessage.AddUintData(builder, uintData);
    return UIntMessage.EndUIntMessage(builder);
  }

  public static void StartUIntMessage(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddUintData(FlatBufferBuilder builder, uint uintData) { builder.AddUint(0, uintData, 0); }
  /// <summary>
  /// EndObject writes the vtable and returns the table's offset in the builder. The Offset wrapper
  /// only tags that offset with this type.
  /// </summary>
  public static Offset<UIntMessage> EndUIntMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<UIntMessage>(o);
  }
};


}
