/*
 * Holds a signed 64-bit balance and an out-of-business flag as a two-field FlatBuffers table. The
 * table is read in place from a ByteBuffer and written through a FlatBufferBuilder, and the fields
 * fall back to 0 and false when missing.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct AccountState : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static AccountState GetRootAsAccountState(ByteBuffer _bb) { return GetRootAsAccountState(_bb, new AccountState()); }
  public static AccountState GetRootAsAccountState(ByteBuffer _bb, AccountState obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public AccountState __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public long Balance { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetLong(o + __p.bb_pos) : (long)0; } }
  public bool OutOfBusiness { get { int o = __p.__offset(6); return o != 0 ? 0!=__p.bb.Get(o + __p.bb_pos) : false; } }

  public static Offset<AccountState> CreateAccountState(FlatBufferBuilder builder,
      long balance = 0,
      bool outOfBusiness = false) {
    builder.StartObject(2);
    // The 8-byte long goes in before the 1-byte bool to keep alignment padding small.
    AccountState.AddBalance(builder, balance);
    AccountState.AddOutOfBusiness(builder, outOfBusiness);
    return AccountState.EndAccountState(builder);
  }

  public static void StartAccountState(FlatBufferBuilder builder) { builder.StartObject(2); }
  /// <summary>
  /// Because the default is passed, a balance of exactly 0 is left out of the table, and Balance
  /// then reads 0 through its missing-slot fallback.
  /// </summary>
  public static void AddBalance(FlatBufferBuilder builder, long balance) { builder.AddLong(0, balance, 0); }
  public static void AddOutOfBusiness(FlatBufferBuilder builder, bool outOfBusiness) { builder.AddBool(1, outOfBusiness, false); }
  public static Offset<AccountState> EndAccountState(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<AccountState>(o);
  }
}


}
