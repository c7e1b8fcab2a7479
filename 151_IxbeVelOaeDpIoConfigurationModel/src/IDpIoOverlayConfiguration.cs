namespace IxbeVel.Oae.DpIoConfigurationModel.Interface
{
  public enum DisplayDp
  {
    Dp1,
    Dp2,
    // Names the OAE external reporting configuration (228) uses (aliases where the meaning is shown, else codes from 45056 up)
    AdpCdp = 45056, F1 = 45057, Ip1Ip2 = 45058, ModuleDefault = 45059,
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
