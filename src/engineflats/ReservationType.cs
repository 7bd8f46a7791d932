/*
 * Reservation kinds in a byte: PureOutput zero, PureInput one, Intermediate two.
 */
namespace engineflats
{
  public enum ReservationType : byte
  {
    PureOutput,

    PureInput,

    Intermediate,
  }
}
