/*
 * Carries one color byte in a FlatBuffers table. Callers use either CreateColorState or the Start,
 * AddColor, End sequence on a builder with no other object open.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct ColorState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static ColorState GetRootAsColorState(ByteBuffer _bb) { return GetRootAsColorState(_bb, new ColorState()); }
  public static ColorState GetRootAsColorState(ByteBuffer _bb, ColorState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public ColorState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// The value is read at the table position plus the offset found in vtable slot 0, and is 0 when
  /// that slot is empty.
  /// </summary>
  public byte Color { get { int o = __p.__offset(4); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }

  public static Offset<ColorState> CreateColorState(FlatBufferBuilder builder,
      byte color = 0) {
    builder.StartObject(1);
    ColorState.AddColor(builder, color);
    return ColorState.EndColorState(builder);
  }

  public static void StartColorState(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddColor(FlatBufferBuilder builder, byte color) { builder.AddByte(0, color, 0); }
  public static Offset<ColorState> EndColorState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<ColorState>(o);
  }
};


}
