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
  }
}
