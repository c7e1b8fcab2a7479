using System.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
  /// <summary>
  /// The symbol sizes of the audiogram graphs, in dB of the level axis: symbols on the combined
  /// and split tone graphs, the ABLB graph and the special test graphs.
  /// </summary>
  public sealed class ShapeSettings : ApplicationSettingsBase
  {
    private static readonly ShapeSettings defaultInstance = (ShapeSettings)Synchronized(new ShapeSettings());

    public static ShapeSettings Default
    {
      get { return defaultInstance; }
    }

    [ApplicationScopedSetting]
    [DefaultSettingValue("5")]
    public float SymbolSizeCombined
    {
      get { return (float)this["SymbolSizeCombined"]; }
    }

    [ApplicationScopedSetting]
    [DefaultSettingValue("6")]
    public float SymbolSizeSplit
    {
      get { return (float)this["SymbolSizeSplit"]; }
    }

    [ApplicationScopedSetting]
    [DefaultSettingValue("4")]
    public float SymbolSizeABLB
    {
      get { return (float)this["SymbolSizeABLB"]; }
    }

    [ApplicationScopedSetting]
    [DefaultSettingValue("6")]
    public float SymbolSizeSpecialTestPoint
    {
      get { return (float)this["SymbolSizeSpecialTestPoint"]; }
    }

    [ApplicationScopedSetting]
    [DefaultSettingValue("6")]
    public float SymbolSizeSpecialTestStimulusMarker
    {
      get { return (float)this["SymbolSizeSpecialTestStimulusMarker"]; }
    }
  }
}
