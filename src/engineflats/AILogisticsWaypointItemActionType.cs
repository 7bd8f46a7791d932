/*
 * Waypoint item action in one byte; None is zero, then PickUp and PutDown.
 */
using Sirenix.OdinInspector;

namespace engineflats
{
  public enum AILogisticsWaypointItemActionType : byte
  {
    None,
    PickUp,
    PutDown,
  }
}
