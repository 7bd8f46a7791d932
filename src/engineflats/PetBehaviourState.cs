/*
 * Pet behaviour state in a byte; FollowOwner is zero, the default.
 */
namespace engineflats
{
  public enum PetBehaviourState : byte
  {
    FollowOwner,
    StayPut,
  }
}
