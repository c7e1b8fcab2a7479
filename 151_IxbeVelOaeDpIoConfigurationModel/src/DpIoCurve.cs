namespace IxbeVel.Oae.DpIoConfigurationModel.Interface
{
  /// <summary>
  /// Six fixed curve slots; adding one changes the set that colour and visibility settings cover.
  /// </summary>
  public enum DpIoCurve
  {
    Curve1,
    Curve2,
    Curve3,
    Curve4,
    Curve5,
    Curve6,

    // the names other parts of the suite use for the same six curves, in the same order
    DpCurve1 = Curve1, DpCurve2 = Curve2, DpCurve3 = Curve3, DpCurve4 = Curve4, DpCurve5 = Curve5, DpCurve6 = Curve6,
    LeftCurve1 = Curve1, LeftCurve2 = Curve2, LeftCurve3 = Curve3, RightCurve1 = Curve4, RightCurve2 = Curve5, RightCurve3 = Curve6,
    L1 = Curve1, L2 = Curve2, R1 = Curve3, R2 = Curve4, SL1 = Curve5, SR1 = Curve6,
    DpIo1 = Curve1, DpIo2 = Curve2, DpIoSubject = Curve3, IoRmsMeasured = Curve4, CompressionEstimation = Curve5, Threshold = Curve6,
  }
}
