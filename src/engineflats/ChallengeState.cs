/*
 * Challenge outcome in a byte; Pending is zero, the default value.
 */
namespace engineflats
{
  public enum ChallengeState : byte
  {
    Pending,
    Success,
    Failure,
    Bankruptcy
  }
}
