/*
 * Records one unsigned 32-bit pet entity number in a FlatBuffers table. It is written either
 * through StartPetOwnerState, AddPetEntity and EndPetOwnerState or through the single
 * CreatePetOwnerState call, and read in place from a ByteBuffer.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct PetOwnerState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static PetOwnerState GetRootAsPetOwnerState(ByteBuffer _bb) { return GetRootAsPetOwnerState(_bb, new PetOwnerState()); }
  public static PetOwnerState GetRootAsPetOwnerState(ByteBuffer _bb, PetOwnerState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public PetOwnerState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Field slot 0 lives at vtable offset 4. Without it, the getter returns 0.
  /// </summary>
  public uint PetEntity { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }

  public static Offset<PetOwnerState> CreatePetOwnerState(FlatBufferBuilder builder,
      uint petEntity = 0) {
    builder.StartObject(1);
    PetOwnerState.AddPetEntity(builder, petEntity);
    return PetOwnerState.EndPetOwnerState(builder);
  }

  public static void StartPetOwnerState(FlatBufferBuilder builder) { builder.StartObject(1); }
  /// <summary>
  /// A petEntity of 0 equals the default and is skipped, so it takes no buffer space and reads back
  /// as 0.
  /// </summary>
  public static void AddPetEntity(FlatBufferBuilder builder, uint petEntity) { builder.AddUint(0, petEntity, 0); }
  public static Offset<PetOwnerState> EndPetOwnerState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<PetOwnerState>(o);
  }
};


}
