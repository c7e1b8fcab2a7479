namespace BriteMex.Plugin.Aud.Calibration.AlligatorCalibratedTransducer {
  /// <summary>
  /// Stages reported during an upload of calibration data.
  /// </summary>
  public enum UploadStatus {
    Started,
    Progress,
    Finished,
    Reinit,
    Error
  }
}
