/*
 * Market expectation tendencies in a byte; StaysTheSame is zero, the default.
 */
namespace engineflats
{
  public enum MarketSegmentExpectationsTendencies : byte
  {
    StaysTheSame,
    RisesALittle,
    RisesMuch,
    DeclinesALittle,
    DiclinesMuch
  }
}
