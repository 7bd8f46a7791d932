/*
 * Balance position categories in a byte; Wages is zero and ContractPenalty six.
 */
namespace engineflats
{
  public enum BalancePosition : byte
  {
    Wages,
    MaterialPurchases,
    MaterialSales,
    Upkeep,
    MachinePurchases,
    ContractReward,
    ContractPenalty
  }
}
