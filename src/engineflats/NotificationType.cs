/*
 * Byte-sized notification enums. NotificationFlags bits combine, so CanBeDismissed with PopUp
 * gives 3, and 0 is None. NotificationType starts at None, zero.
 */
using System;

namespace engineflats
{
  [Flags]
  public enum NotificationFlags : byte
  {
    None = 0b0,
    CanBeDismissed = 0b0001,
    PopUp = 0b0010
  }

  public enum NotificationFunction : byte
  {
    Dismiss,
    Accept,
    Decline
  }

  public enum NotificationType : byte
  {
    None,
    ResearchProject,
    LowFundsWarning,
    BankruptcyWarning,
    Milestone,
    Market,
    Custom,

    SuccessToken,
    SuccessDossier
  }
}
