/*
 * Level type in a byte; None is zero, then Campaign and Challenge.
 */
namespace engineflats
{
  public enum LevelType : byte
  {
    None,
    Campaign,
    Challenge
  }
}
