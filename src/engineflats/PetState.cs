namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct PetState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static PetState GetRootAsPetState(ByteBuffer _bb) { return GetRootAsPetState(_bb, new PetState()); }
  public static PetState GetRootAsPetState(ByteBuffer _bb, PetState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public PetState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public string AssetName { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
#if ENABLE_SPAN_T
  public Span<byte> GetAssetNameBytes() { return __p.__vector_as_span<byte>(4); }
#else
  public ArraySegment<byte>? GetAssetNameBytes() { return __p.__vector_as_arraysegment(4); }
#endif
  public byte[] GetAssetNameArray() { return __p.__vector_as_array<byte>(4); }
  public bool Visible { get { int o = __p.__offset(6); return o != 0 ? 0!=__p.bb.Get(o + __p.bb_pos) : false; } }
  public PetBehaviourState Behaviour { get { int o = __p.__offset(8); return o != 0 ? (PetBehaviourState)__p.bb.Get(o + __p.bb_pos) : PetBehaviourState.FollowOwner; } }

  public static Offset<PetState> CreatePetState(FlatBufferBuilder builder,
      StringOffset assetNameOffset = default(StringOffset),
      bool visible = false,
      PetBehaviourState behaviour = PetBehaviourState.FollowOwner) {
    builder.StartObject(3);
    PetState.AddAssetName(builder, assetNameOffset);
    PetState.AddBehaviour(builder, behaviour);
    PetState.AddVisible(builder, visible);
    return PetState.EndPetState(builder);
  }

  public static void StartPetState(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddAssetName(FlatBufferBuilder builder, StringOffset assetNameOffset) { builder.AddOffset(0, assetNameOffset.Value, 0); }
  public static void AddVisible(FlatBufferBuilder builder, bool visible) { builder.AddBool(1, visible, false); }
  public static void AddBehaviour(FlatBufferBuilder builder, PetBehaviourState behaviour) { builder.AddByte(2, (byte)behaviour, 0); }
  public static Offset<PetState> EndPetState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<PetState>(o);
  }
};


}
