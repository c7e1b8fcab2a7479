namespace IxbeVel.Oae.DpIoConfigurationModel.Interface
{
  public enum DisplayDp
  {
    Dp1,
    Dp2,
  }


  /// <summary>
  /// Each flag switches one overlay layer on or off independently.
  /// </summary>
  public interface IDpIoOverlayConfiguration
  {
    bool NormativeData       { get; }
    bool NoiseFloor          { get; }
    bool OneStandardDeviation { get; }
    bool TwoStandardDeviation { get; }
    bool InternalNoiseLevel  { get; }
    bool ShowHistoricData { get; }
  }
}
