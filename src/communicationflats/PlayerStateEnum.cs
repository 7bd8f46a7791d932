/*
 * Player state stored as an sbyte; Online is zero and Offline is one.
 */
namespace communicationflats
{
  public enum PlayerStateEnum : sbyte
  {
    Online,
    Offline,
  }
}
