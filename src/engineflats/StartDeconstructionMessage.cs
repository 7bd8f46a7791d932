/*
 * Reads and writes a FlatBuffers table that holds a single unsigned 32-bit construct id. A reader
 * wraps a received ByteBuffer with GetRootAsStartDeconstructionMessage and reads ConstructID
 * straight from the buffer. A writer either calls CreateStartDeconstructionMessage in one step, or
 * calls Start, AddConstructID and End in that order on one builder.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct StartDeconstructionMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static StartDeconstructionMessage GetRootAsStartDeconstructionMessage(ByteBuffer _bb) { return GetRootAsStartDeconstructionMessage(_bb, new StartDeconstructionMessage()); }
  public static StartDeconstructionMessage GetRootAsStartDeconstructionMessage(ByteBuffer _bb, StartDeconstructionMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public StartDeconstructionMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// __offset(4) looks up slot 0 in the vtable and yields 0 when the field was never written. An id
  /// of 0 and a missing id therefore read back the same.
  /// </summary>
  public uint ConstructID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }

  public static Offset<StartDeconstructionMessage> CreateStartDeconstructionMessage(FlatBufferBuilder builder,
      uint constructID = 0) {
    builder.StartObject(1);
    StartDeconstructionMessage.AddConstructID(builder, constructID);
    return StartDeconstructionMessage.EndStartDeconstructionMessage(builder);
  }

  public static void StartStartDeconstructionMessage(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddConstructID(FlatBufferBuilder builder, uint constructID) { builder.AddUint(0, constructID, 0); }
  public static Offset<StartDeconstructionMessage> EndStartDeconstructionMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<StartDeconstructionMessage>(o);
  }
}


}
