namespace engineflats
{
  /// <summary>
  /// Degree0 is 0; each step turns a further 90 degrees, in the order of
  /// TileTransformStateRepresentation.Rotations.
  /// </summary>
  public enum TileTransformRotation : byte
  {
    Degree0,
    Degree90,
    Degree180,
    Degree270
  }
}
