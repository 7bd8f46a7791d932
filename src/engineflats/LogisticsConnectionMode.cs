namespace engineflats
{
  /// <summary>
  /// Sent as a uint in CreateBatchedLogisticsConnectionRequest.Mode. Replace is 0 and is the
  /// default.
  /// </summary>
  public enum LogisticsConnectionMode : uint
  {
    Replace,
    Add,
    Remove
  }
}
