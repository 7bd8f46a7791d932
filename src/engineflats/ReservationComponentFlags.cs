/*
 * Two byte-sized flag enums with one bit per named member, so members combine by OR, for example
 * Input with Inventory gives 6. ReservationComponentFlags members carry short Tooltag symbol
 * texts.
 */
using System;
using engineflats.annotations;

namespace engineflats
{
  [Flags]
  public enum ReservationComponentFlags : byte
  {
    [Tooltag("(o)", TooltagKeyHandling.Ignore)]
    None = 0,
    
    [Tooltag("(>-)", TooltagKeyHandling.Ignore)]
    Push = 0b0001,
    
    [Tooltag("(-<)", TooltagKeyHandling.Ignore)]
    Pull = 0b0010,
    
    [Tooltag("(-€)", TooltagKeyHandling.Ignore)]
    Transformation = 0b0100,

    [Tooltag("(★)", TooltagKeyHandling.Ignore)]
    ChangeableByPlayer = 0b1000
  }

  [Flags]
  public enum ReservationFlags : byte
  {
    None = 0,

    Output = 0b0001,
    Input = 0b0010,
    Inventory = 0b0100,
    Transformation = 0b1000,

    /// <summary>
    /// 255 sets all eight bits, not only the four named ones.
    /// </summary>
    All = 255
  }
}
