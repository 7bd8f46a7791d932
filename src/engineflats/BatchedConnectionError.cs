/*
 * Error codes for batched connection changes, stored in one byte. Most members carry a Tooltag
 * text with TooltagKeyHandling.Ignore that describes the failure, and None, zero, means no error.
 * Values count up from zero, except that SameFromAndTo is pinned to 6, so 5 is skipped and the
 * members after it count on from there.
 */
using engineflats.annotations;

namespace engineflats
{
  public enum BatchedConnectionError : byte
  {
    [Tooltag("No error, everything is fine", TooltagKeyHandling.Ignore)]
    None,

    [Tooltag(
      "One of the changes requires reading from an inventory slot in its entirety but did not define one for this workplace",
      TooltagKeyHandling.Ignore)]
    MissingInventorySlot,

    [Tooltag(
      "One of the changes requires reading from a reservation slot in its entirety but did not define one for this workplace",
      TooltagKeyHandling.Ignore)]
    MissingReservationSlot,

    [Tooltag("The connection must have an output connection", TooltagKeyHandling.Ignore)]
    MissingOutputConnection,

    [Tooltag("The connection must have an input connection", TooltagKeyHandling.Ignore)]
    MissingInputConnection,

    /// <summary>
    /// With 6 set here, NoInventory is 7 and NothingHappens ends at 11.
    /// </summary>
    [Tooltag("This type of connection cannot exist if the from and the to is the same", TooltagKeyHandling.Ignore)]
    SameFromAndTo = 6,

    [Tooltag("This type of connection cannot exist if the from is an inventory", TooltagKeyHandling.Ignore)]
    NoInventory,

    [Tooltag("This type of connection cannot be changed because it only supports new connections",
      TooltagKeyHandling.Ignore)]
    OnlyNewSlot,

    [Tooltag("The connection cannot be made because the inventory is not empty and contains another type of item",
      TooltagKeyHandling.Ignore)]
    ItemTypeMismatch,

    [Tooltag("The connection cannot be made because the inventory is not empty",
      TooltagKeyHandling.Ignore)]
    OccupiedInventorySlot,

    /// <summary>
    /// The only member without a Tooltag text.
    /// </summary>
    NothingHappens,
  }
}
