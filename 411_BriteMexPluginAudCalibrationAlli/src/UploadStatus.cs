namespace BriteMex.Plugin.Aud.Calibration.AlligatorCalibratedTransducer {
  /// <summary>
  /// Stages reported during an upload of calibration data.
  /// </summary>
  public enum UploadStatus {
    Started,
    Progress,
    Finished,
    Reinit,
    Error,
    // names of the other version the uploader reports with: reconnected after the upload, or not
    Ok = Finished, Fail = Error,
    // names the service window (412) uses
    Succeeded = Finished, Failed = Error, ResetCalibration = Reinit, RetryingCorrectSerialNoMismatch = 12288
  }
}
