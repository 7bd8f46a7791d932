/*
 * Contract phases in one byte, starting at CallForBids, which is zero.
 */
namespace engineflats
{
  public enum ContractPhase : byte
  {
    CallForBids,
    Signed,
    CompletedSuccessfully,
    Failed
  }
}
