/*
 * Reads and writes a FlatBuffers table with two byte fields, a size byte and a StorageType.
 * Readers wrap an existing buffer and look each field up through the vtable. Writers call
 * CreateStorableState, or call Start, the Add methods, then End, on a builder that has no other
 * table open.
 */
namespace engineflats
{

using global::System;
using global::System.Collections.Generic;
using global::FlatBuffers;

public struct StorableState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static StorableState GetRootAsStorableState(ByteBuffer _bb) { return GetRootAsStorableState(_bb, new StorableState()); }
  /// <summary>
  /// The root's first four bytes hold an offset from the buffer's position. For example, position 0
  /// and a stored value of 12 put the table at byte 12.
  /// </summary>
  public static StorableState GetRootAsStorableState(ByteBuffer _bb, StorableState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public StorableState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public byte Sizetype { get { int o = __p.__offset(4); return o != 0 ? __p.bb.Get(o + __p.bb_pos) : (byte)0; } }
  /// <summary>
  /// An absent field reads as StorageType.None, so a writer that passes None gets the same value
  /// back without it being stored.
  /// </summary>
  public StorageType StoredIn { get { int o = __p.__offset(6); return o != 0 ? (StorageType)__p.bb.Get(o + __p.bb_pos) : StorageType.None; } }

  public static Offset<StorableState> CreateStorableState(FlatBufferBuilder builder,
      byte sizetype = 0,
      StorageType storedIn = StorageType.None) {
    builder.StartObject(2);
    StorableState.AddStoredIn(builder, storedIn);
    StorableState.AddSizetype(builder, sizetype);
    return StorableState.EndStorableState(builder);
  }

  public static void StartStorableState(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddSizetype(FlatBufferBuilder builder, byte sizetype) { builder.AddByte(0, sizetype, 0); }
  public static void AddStoredIn(FlatBufferBuilder builder, StorageType storedIn) { builder.AddByte(1, (byte)storedIn, 0); }
  public static Offset<StorableState> EndStorableState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<StorableState>(o);
  }
};


}
