namespace engineflats.annotations
{
  /// <summary>
  /// How a tool that reads Tooltag attributes treats the tagged member's key.
  /// </summary>
  public enum TooltagKeyHandling
  {
    Ignore
  }
}
