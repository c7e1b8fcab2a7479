namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    /// <summary>The column and row texts of the REM clipboard export (CopyToClipboard), read from CopyToClipboardResources.resx.</summary>
    internal static class CopyToClipboardResources
    {
        private static readonly global::System.Resources.ResourceManager resourceManager =
            new global::System.Resources.ResourceManager("BriteMex.Plugin.Rem.Logic.ServiceInterface.CopyToClipboardResources", typeof(CopyToClipboardResources).Assembly);

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        private static string Get(string name)
        {
            return resourceManager.GetString(name, Culture);
        }

        internal static string ClipboardVersion { get { return Get("ClipboardVersion"); } }
        internal static string CompressionRatio { get { return Get("CompressionRatio"); } }
        internal static string CopyTime { get { return Get("CopyTime"); } }
        internal static string CurveComment { get { return Get("CurveComment"); } }
        internal static string CurveNo { get { return Get("CurveNo"); } }
        internal static string Ear { get { return Get("Ear"); } }
        internal static string Gain { get { return Get("Gain"); } }
        internal static string HTL_HL { get { return Get("HTL_HL"); } }
        internal static string HTL_SPL { get { return Get("HTL_SPL"); } }
        internal static string Hz1000 { get { return Get("Hz1000"); } }
        internal static string Hz10000 { get { return Get("Hz10000"); } }
        internal static string Hz125 { get { return Get("Hz125"); } }
        internal static string Hz1250 { get { return Get("Hz1250"); } }
        internal static string Hz1500 { get { return Get("Hz1500"); } }
        internal static string Hz160 { get { return Get("Hz160"); } }
        internal static string Hz1600 { get { return Get("Hz1600"); } }
        internal static string Hz200 { get { return Get("Hz200"); } }
        internal static string Hz2000 { get { return Get("Hz2000"); } }
        internal static string Hz250 { get { return Get("Hz250"); } }
        internal static string Hz2500 { get { return Get("Hz2500"); } }
        internal static string Hz3000 { get { return Get("Hz3000"); } }
        internal static string Hz315 { get { return Get("Hz315"); } }
        internal static string Hz3150 { get { return Get("Hz3150"); } }
        internal static string Hz400 { get { return Get("Hz400"); } }
        internal static string Hz4000 { get { return Get("Hz4000"); } }
        internal static string Hz500 { get { return Get("Hz500"); } }
        internal static string Hz5000 { get { return Get("Hz5000"); } }
        internal static string Hz6000 { get { return Get("Hz6000"); } }
        internal static string Hz630 { get { return Get("Hz630"); } }
        internal static string Hz6300 { get { return Get("Hz6300"); } }
        internal static string Hz750 { get { return Get("Hz750"); } }
        internal static string Hz800 { get { return Get("Hz800"); } }
        internal static string Hz8000 { get { return Get("Hz8000"); } }
        internal static string Left { get { return Get("Left"); } }
        internal static string MeasuredPeakCurveHL { get { return Get("MeasuredPeakCurveHL"); } }
        internal static string MeasuredPeakCurveSPL { get { return Get("MeasuredPeakCurveSPL"); } }
        internal static string Predicted { get { return Get("Predicted"); } }
        internal static string ProbeMeasuredHighHL { get { return Get("ProbeMeasuredHighHL"); } }
        internal static string ProbeMeasuredHighSPL { get { return Get("ProbeMeasuredHighSPL"); } }
        internal static string ProbeMeasuredLowHL { get { return Get("ProbeMeasuredLowHL"); } }
        internal static string ProbeMeasuredLowSPL { get { return Get("ProbeMeasuredLowSPL"); } }
        internal static string ProbeMicHL { get { return Get("ProbeMicHL"); } }
        internal static string ProbeMicSPL { get { return Get("ProbeMicSPL"); } }
        internal static string ProbeRMS { get { return Get("ProbeRMS"); } }
        internal static string REAG_Target { get { return Get("REAG_Target"); } }
        internal static string REAR_TargetHL { get { return Get("REAR_TargetHL"); } }
        internal static string REAR_TargetSPL { get { return Get("REAR_TargetSPL"); } }
        internal static string REIG_Target { get { return Get("REIG_Target"); } }
        internal static string REOG { get { return Get("REOG"); } }
        internal static string REOR_HL { get { return Get("REOR_HL"); } }
        internal static string REOR_SPL { get { return Get("REOR_SPL"); } }
        internal static string REUR_HL { get { return Get("REUR_HL"); } }
        internal static string REUR_SPL { get { return Get("REUR_SPL"); } }
        internal static string RefMeasuredHighHL { get { return Get("RefMeasuredHighHL"); } }
        internal static string RefMeasuredHighSPL { get { return Get("RefMeasuredHighSPL"); } }
        internal static string RefMeasuredLowHL { get { return Get("RefMeasuredLowHL"); } }
        internal static string RefMeasuredLowSPL { get { return Get("RefMeasuredLowSPL"); } }
        internal static string Right { get { return Get("Right"); } }
        internal static string SII { get { return Get("SII"); } }
        internal static string SessionTimeLeftAudiogram { get { return Get("SessionTimeLeftAudiogram"); } }
        internal static string SessionTimeLeftPMM { get { return Get("SessionTimeLeftPMM"); } }
        internal static string SessionTimeRightAudiogram { get { return Get("SessionTimeRightAudiogram"); } }
        internal static string SessionTimeRightPMM { get { return Get("SessionTimeRightPMM"); } }
        internal static string SignalLevel { get { return Get("SignalLevel"); } }
        internal static string Stimulus { get { return Get("Stimulus"); } }
        internal static string TargetRule { get { return Get("TargetRule"); } }
        internal static string Test { get { return Get("Test"); } }
        internal static string Title { get { return Get("Title"); } }
        internal static string UCL_HL_Measured { get { return Get("UCL_HL_Measured"); } }
        internal static string UCL_HL_Predicted { get { return Get("UCL_HL_Predicted"); } }
        internal static string UCL_SPL_Measured { get { return Get("UCL_SPL_Measured"); } }
        internal static string UCL_SPL_Predicted { get { return Get("UCL_SPL_Predicted"); } }
        internal static string UsedRECD_Custom { get { return Get("UsedRECD_Custom"); } }
        internal static string UsedREUG_Custom { get { return Get("UsedREUG_Custom"); } }
    }
}
