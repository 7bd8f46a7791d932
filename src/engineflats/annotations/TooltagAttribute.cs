using System;

namespace engineflats.annotations
{
  /// <summary>
  /// Marks a schema enum member with a tag text for tools; it has no effect at run time.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field)]
  public class TooltagAttribute : Attribute
  {
    public TooltagAttribute(string tag, TooltagKeyHandling keyHandling)
    {
    }
  }
}
