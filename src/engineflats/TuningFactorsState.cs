/*
 * Wraps one float price factor in a FlatBuffers table. It offers a getter to read the factor from
 * a buffer, plus one-step and Start/Add/End paths to write it.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct TuningFactorsState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static TuningFactorsState GetRootAsTuningFactorsState(ByteBuffer _bb) { return GetRootAsTuningFactorsState(_bb, new TuningFactorsState()); }
  public static TuningFactorsState GetRootAsTuningFactorsState(ByteBuffer _bb, TuningFactorsState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public TuningFactorsState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// When the field is absent, the getter returns 0.0f. A stored factor of zero and a factor that
  /// was never written are therefore indistinguishable to readers.
  /// </summary>
  public float BuildablePriceFactor { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetFloat(o + __p.bb_pos) : (float)0.0f; } }

  public static Offset<TuningFactorsState> CreateTuningFactorsState(FlatBufferBuilder builder,
      float buildablePriceFactor = 0.0f) {
    builder.StartObject(1);
    TuningFactorsState.AddBuildablePriceFactor(builder, buildablePriceFactor);
    return TuningFactorsState.EndTuningFactorsState(builder);
  }

  public static void StartTuningFactorsState(FlatBufferBuilder builder) { builder.StartObject(1); }
  /// <summary>
  /// The default is given as the double 0.0. A factor equal to it is skipped at write time, which
  /// leaves slot 0 empty in the vtable.
  /// </summary>
  public static void AddBuildablePriceFactor(FlatBufferBuilder builder, float buildablePriceFactor) { builder.AddFloat(0, buildablePriceFactor, 0.0); }
  public static Offset<TuningFactorsState> EndTuningFactorsState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<TuningFactorsState>(o);
  }
}


}
