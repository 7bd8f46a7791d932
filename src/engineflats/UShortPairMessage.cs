/*
 * Holds two unsigned 16-bit values as one FlatBuffers table, read in place from a ByteBuffer and
 * written through a FlatBufferBuilder. First uses slot 0 and Second uses slot 1, and only these
 * slot numbers connect the Add methods to the getters.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct UShortPairMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static UShortPairMessage GetRootAsUShortPairMessage(ByteBuffer _bb) { return GetRootAsUShortPairMessage(_bb, new UShortPairMessage()); }
  public static UShortPairMessage GetRootAsUShortPairMessage(ByteBuffer _bb, UShortPairMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public UShortPairMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Returns 0 when slot 0 is absent, which is also the case when First was written as 0, since
  /// AddUshort omits values equal to the default.
  /// </summary>
  public ushort First { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }
  public ushort Second { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetUshort(o + __p.bb_pos) : (ushort)0; } }

  public static Offset<UShortPairMessage> CreateUShortPairMessage(FlatBufferBuilder builder,
      ushort first = 0,
      ushort second = 0) {
    builder.StartObject(2);
    // Adding Second first does not affect the stored values; each getter finds its field through
    // its own vtable entry, not by position.
    UShortPairMessage.AddSecond(builder, second);
    UShortPairMessage.AddFirst(builder, first);
    return UShortPairMessage.EndUShortPairMessage(builder);
  }

  public static void StartUShortPairMessage(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddFirst(FlatBufferBuilder builder, ushort first) { builder.AddUshort(0, first, 0); }
  /// <summary>
  /// Slot 1 corresponds to vtable offset 6, which is where the Second getter looks.
  /// </summary>
  public static void AddSecond(FlatBufferBuilder builder, ushort second) { builder.AddUshort(1, second, 0); }
  public static Offset<UShortPairMessage> EndUShortPairMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<UShortPairMessage>(o);
  }
};


}
