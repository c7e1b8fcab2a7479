using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace BriteMex.Plugin.Immittance2.Configuration
{
  [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
  [DebuggerNonUserCode]
  internal class EnumStrings
  {
    private static ResourceManager resourceMan;
    private static CultureInfo resourceCulture;

    internal EnumStrings()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static ResourceManager ResourceManager
    {
      get
      {
        if (resourceMan == null)
        {
          resourceMan = new ResourceManager("BriteMex.Plugin.Immittance2.Configuration.EnumStrings", typeof(EnumStrings).Assembly);
        }
        return resourceMan;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static CultureInfo Culture
    {
      get { return resourceCulture; }
      set { resourceCulture = value; }
    }

    internal static string AutoSequence { get { return ResourceManager.GetString("AutoSequence", resourceCulture); } }
    internal static string B { get { return ResourceManager.GetString("B", resourceCulture); } }
    internal static string BBN { get { return ResourceManager.GetString("BBN", resourceCulture); } }
    internal static string Cc { get { return ResourceManager.GetString("Cc", resourceCulture); } }
    internal static string Cm3 { get { return ResourceManager.GetString("Cm3", resourceCulture); } }
    internal static string ComponentBased { get { return ResourceManager.GetString("ComponentBased", resourceCulture); } }
    internal static string Contra { get { return ResourceManager.GetString("Contra", resourceCulture); } }
    internal static string ContraIpsi { get { return ResourceManager.GetString("ContraIpsi", resourceCulture); } }
    internal static string D0_3 { get { return ResourceManager.GetString("D0_3", resourceCulture); } }
    internal static string D0_6 { get { return ResourceManager.GetString("D0_6", resourceCulture); } }
    internal static string D0_9 { get { return ResourceManager.GetString("D0_9", resourceCulture); } }
    internal static string D1_5 { get { return ResourceManager.GetString("D1_5", resourceCulture); } }
    internal static string D18 { get { return ResourceManager.GetString("D18", resourceCulture); } }
    internal static string D3 { get { return ResourceManager.GetString("D3", resourceCulture); } }
    internal static string D4_5 { get { return ResourceManager.GetString("D4_5", resourceCulture); } }
    internal static string D6 { get { return ResourceManager.GetString("D6", resourceCulture); } }
    internal static string D9 { get { return ResourceManager.GetString("D9", resourceCulture); } }
    internal static string dB { get { return ResourceManager.GetString("dB", resourceCulture); } }
    internal static string Db1 { get { return ResourceManager.GetString("Db1", resourceCulture); } }
    internal static string Db2 { get { return ResourceManager.GetString("Db2", resourceCulture); } }
    internal static string Db5 { get { return ResourceManager.GetString("Db5", resourceCulture); } }
    internal static string dBHL { get { return ResourceManager.GetString("dBHL", resourceCulture); } }
    internal static string DoNextLevel { get { return ResourceManager.GetString("DoNextLevel", resourceCulture); } }
    internal static string DoNextTwoLevels { get { return ResourceManager.GetString("DoNextTwoLevels", resourceCulture); } }
    internal static string ETFPExtendedScale { get { return ResourceManager.GetString("ETFPExtendedScale", resourceCulture); } }
    internal static string ETFPNegative { get { return ResourceManager.GetString("ETFPNegative", resourceCulture); } }
    internal static string ETFPPositive { get { return ResourceManager.GetString("ETFPPositive", resourceCulture); } }
    internal static string ETFPPositiveAndNegativeScale { get { return ResourceManager.GetString("ETFPPositiveAndNegativeScale", resourceCulture); } }
    internal static string Freq1000 { get { return ResourceManager.GetString("Freq1000", resourceCulture); } }
    internal static string Freq1kHz { get { return ResourceManager.GetString("Freq1kHz", resourceCulture); } }
    internal static string Freq226 { get { return ResourceManager.GetString("Freq226", resourceCulture); } }
    internal static string Freq2kHz { get { return ResourceManager.GetString("Freq2kHz", resourceCulture); } }
    internal static string Freq3kHz { get { return ResourceManager.GetString("Freq3kHz", resourceCulture); } }
    internal static string Freq4kHz { get { return ResourceManager.GetString("Freq4kHz", resourceCulture); } }
    internal static string Freq500Hz { get { return ResourceManager.GetString("Freq500Hz", resourceCulture); } }
    internal static string Freq678 { get { return ResourceManager.GetString("Freq678", resourceCulture); } }
    internal static string Freq800 { get { return ResourceManager.GetString("Freq800", resourceCulture); } }
    internal static string G { get { return ResourceManager.GetString("G", resourceCulture); } }
    internal static string HBN { get { return ResourceManager.GetString("HBN", resourceCulture); } }
    internal static string HP { get { return ResourceManager.GetString("HP", resourceCulture); } }
    internal static string Ipsi { get { return ResourceManager.GetString("Ipsi", resourceCulture); } }
    internal static string IpsiContra { get { return ResourceManager.GetString("IpsiContra", resourceCulture); } }
    internal static string LBN { get { return ResourceManager.GetString("LBN", resourceCulture); } }
    internal static string LP { get { return ResourceManager.GetString("LP", resourceCulture); } }
    internal static string ManualOperation { get { return ResourceManager.GetString("ManualOperation", resourceCulture); } }
    internal static string Minus10 { get { return ResourceManager.GetString("Minus10", resourceCulture); } }
    internal static string Minus100 { get { return ResourceManager.GetString("Minus100", resourceCulture); } }
    internal static string Minus15 { get { return ResourceManager.GetString("Minus15", resourceCulture); } }
    internal static string Minus150 { get { return ResourceManager.GetString("Minus150", resourceCulture); } }
    internal static string Minus20 { get { return ResourceManager.GetString("Minus20", resourceCulture); } }
    internal static string Minus200 { get { return ResourceManager.GetString("Minus200", resourceCulture); } }
    internal static string Minus25 { get { return ResourceManager.GetString("Minus25", resourceCulture); } }
    internal static string Minus250 { get { return ResourceManager.GetString("Minus250", resourceCulture); } }
    internal static string Minus30 { get { return ResourceManager.GetString("Minus30", resourceCulture); } }
    internal static string Minus300 { get { return ResourceManager.GetString("Minus300", resourceCulture); } }
    internal static string Minus35 { get { return ResourceManager.GetString("Minus35", resourceCulture); } }
    internal static string Minus350 { get { return ResourceManager.GetString("Minus350", resourceCulture); } }
    internal static string Minus40 { get { return ResourceManager.GetString("Minus40", resourceCulture); } }
    internal static string Minus400 { get { return ResourceManager.GetString("Minus400", resourceCulture); } }
    internal static string Minus45 { get { return ResourceManager.GetString("Minus45", resourceCulture); } }
    internal static string Minus450 { get { return ResourceManager.GetString("Minus450", resourceCulture); } }
    internal static string Minus5 { get { return ResourceManager.GetString("Minus5", resourceCulture); } }
    internal static string Minus50 { get { return ResourceManager.GetString("Minus50", resourceCulture); } }
    internal static string Minus500 { get { return ResourceManager.GetString("Minus500", resourceCulture); } }
    internal static string Minus550 { get { return ResourceManager.GetString("Minus550", resourceCulture); } }
    internal static string Minus600 { get { return ResourceManager.GetString("Minus600", resourceCulture); } }
    internal static string Ml { get { return ResourceManager.GetString("Ml", resourceCulture); } }
    internal static string Mmho { get { return ResourceManager.GetString("Mmho", resourceCulture); } }
    internal static string mmho0_01 { get { return ResourceManager.GetString("mmho0_01", resourceCulture); } }
    internal static string mmho0_02 { get { return ResourceManager.GetString("mmho0_02", resourceCulture); } }
    internal static string mmho0_03 { get { return ResourceManager.GetString("mmho0_03", resourceCulture); } }
    internal static string mmho0_04 { get { return ResourceManager.GetString("mmho0_04", resourceCulture); } }
    internal static string mmho0_05 { get { return ResourceManager.GetString("mmho0_05", resourceCulture); } }
    internal static string Negative { get { return ResourceManager.GetString("Negative", resourceCulture); } }
    internal static string Negative400To200daPa { get { return ResourceManager.GetString("Negative400To200daPa", resourceCulture); } }
    internal static string Negative600To400daPa { get { return ResourceManager.GetString("Negative600To400daPa", resourceCulture); } }
    internal static string NegativeTail { get { return ResourceManager.GetString("NegativeTail", resourceCulture); } }
    internal static string NoCompensation { get { return ResourceManager.GetString("NoCompensation", resourceCulture); } }
    internal static string Noise { get { return ResourceManager.GetString("Noise", resourceCulture); } }
    internal static string NoiseConf { get { return ResourceManager.GetString("NoiseConf", resourceCulture); } }
    internal static string None { get { return ResourceManager.GetString("None", resourceCulture); } }
    internal static string NoStopCriteria { get { return ResourceManager.GetString("NoStopCriteria", resourceCulture); } }
    internal static string Plus10 { get { return ResourceManager.GetString("Plus10", resourceCulture); } }
    internal static string Plus100 { get { return ResourceManager.GetString("Plus100", resourceCulture); } }
    internal static string Plus15 { get { return ResourceManager.GetString("Plus15", resourceCulture); } }
    internal static string Plus150 { get { return ResourceManager.GetString("Plus150", resourceCulture); } }
    internal static string Plus20 { get { return ResourceManager.GetString("Plus20", resourceCulture); } }
    internal static string Plus200 { get { return ResourceManager.GetString("Plus200", resourceCulture); } }
    internal static string Plus25 { get { return ResourceManager.GetString("Plus25", resourceCulture); } }
    internal static string Plus250 { get { return ResourceManager.GetString("Plus250", resourceCulture); } }
    internal static string Plus30 { get { return ResourceManager.GetString("Plus30", resourceCulture); } }
    internal static string Plus300 { get { return ResourceManager.GetString("Plus300", resourceCulture); } }
    internal static string Plus35 { get { return ResourceManager.GetString("Plus35", resourceCulture); } }
    internal static string Plus350 { get { return ResourceManager.GetString("Plus350", resourceCulture); } }
    internal static string Plus40 { get { return ResourceManager.GetString("Plus40", resourceCulture); } }
    internal static string Plus400 { get { return ResourceManager.GetString("Plus400", resourceCulture); } }
    internal static string Plus45 { get { return ResourceManager.GetString("Plus45", resourceCulture); } }
    internal static string Plus450 { get { return ResourceManager.GetString("Plus450", resourceCulture); } }
    internal static string Plus5 { get { return ResourceManager.GetString("Plus5", resourceCulture); } }
    internal static string Plus50 { get { return ResourceManager.GetString("Plus50", resourceCulture); } }
    internal static string Positive { get { return ResourceManager.GetString("Positive", resourceCulture); } }
    internal static string PositiveTail { get { return ResourceManager.GetString("PositiveTail", resourceCulture); } }
    internal static string PressureScale { get { return ResourceManager.GetString("PressureScale", resourceCulture); } }
    internal static string Pulsed { get { return ResourceManager.GetString("Pulsed", resourceCulture); } }
    internal static string Ratio { get { return ResourceManager.GetString("Ratio", resourceCulture); } }
    internal static string Reflex { get { return ResourceManager.GetString("Reflex", resourceCulture); } }
    internal static string Repeat { get { return ResourceManager.GetString("Repeat", resourceCulture); } }
    internal static string Seconds30 { get { return ResourceManager.GetString("Seconds30", resourceCulture); } }
    internal static string Seconds40 { get { return ResourceManager.GetString("Seconds40", resourceCulture); } }
    internal static string Seconds50 { get { return ResourceManager.GetString("Seconds50", resourceCulture); } }
    internal static string Seconds60 { get { return ResourceManager.GetString("Seconds60", resourceCulture); } }
    internal static string ShowSeparateCurves { get { return ResourceManager.GetString("ShowSeparateCurves", resourceCulture); } }
    internal static string Speed100 { get { return ResourceManager.GetString("Speed100", resourceCulture); } }
    internal static string Speed200 { get { return ResourceManager.GetString("Speed200", resourceCulture); } }
    internal static string Speed400 { get { return ResourceManager.GetString("Speed400", resourceCulture); } }
    internal static string Speed50 { get { return ResourceManager.GetString("Speed50", resourceCulture); } }
    internal static string Speed600 { get { return ResourceManager.GetString("Speed600", resourceCulture); } }
    internal static string Speed600And200 { get { return ResourceManager.GetString("Speed600And200", resourceCulture); } }
    internal static string Standard { get { return ResourceManager.GetString("Standard", resourceCulture); } }
    internal static string Steady { get { return ResourceManager.GetString("Steady", resourceCulture); } }
    internal static string StopWhenResults { get { return ResourceManager.GetString("StopWhenResults", resourceCulture); } }
    internal static string StopWhenYReachesZero { get { return ResourceManager.GetString("StopWhenYReachesZero", resourceCulture); } }
    internal static string Tymp { get { return ResourceManager.GetString("Tymp", resourceCulture); } }
    internal static string TympAndReflex { get { return ResourceManager.GetString("TympAndReflex", resourceCulture); } }
    internal static string TympanometricWidth { get { return ResourceManager.GetString("TympanometricWidth", resourceCulture); } }
    internal static string WN { get { return ResourceManager.GetString("WN", resourceCulture); } }
    internal static string Y { get { return ResourceManager.GetString("Y", resourceCulture); } }
    internal static string Zero { get { return ResourceManager.GetString("Zero", resourceCulture); } }
  }
}
