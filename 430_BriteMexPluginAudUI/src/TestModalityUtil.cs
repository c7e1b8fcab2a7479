namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The high-level warning of the audiometer panels: a stimulus above 100 dB HL (1000 tenths
    /// of a dB), the limit above which the Bekesy test (423) asks before going on and the
    /// loudness-scaling panel (433) warns. Nothing is presented in manual entry, so nothing warns.
    /// </summary>
    public static class TestModalityUtil
    {
        private const short HighIntensityLimit = 1000;

        public static void SetWarningTextFromTone(IAudiometerPanel audiometerPanel, IMeasurementSettings measurementSettings, bool manualEntry)
        {
            SetWarningText(audiometerPanel, !manualEntry && IsHigh(measurementSettings.TonePoint));
        }

        public static void SetWarningTextFromSpeech(IAudiometerPanel audiometerPanel, IMeasurementSettings measurementSettings, bool manualEntry)
        {
            SetWarningText(audiometerPanel, !manualEntry && IsHigh(measurementSettings.SpeechPoint));
        }

        /// <summary>
        /// Tinnitus matching presents its tone (or noise) through the tone point.
        /// </summary>
        public static void SetWarningTextFromTinnitus(IAudiometerPanel audiometerPanel, IMeasurementSettings measurementSettings)
        {
            SetWarningText(audiometerPanel, IsHigh(measurementSettings.TonePoint));
        }

        /// <summary>
        /// The pediatric view shows a warning sign of its own: true when the tone (speech, in a
        /// speech condition) is presented above the limit.
        /// </summary>
        public static bool ShowWarningFromPediatric(IMeasurementSettings measurementSettings)
        {
            if (measurementSettings.MeasCond != null && measurementSettings.MeasCond.IsSpeech)
                return IsHigh(measurementSettings.SpeechPoint);
            return IsHigh(measurementSettings.TonePoint);
        }

        private static bool IsHigh(ITonePoint tonePoint)
        {
            return tonePoint != null && tonePoint.Intensity1 > HighIntensityLimit;
        }

        private static bool IsHigh(ISpeechPoint speechPoint)
        {
            return speechPoint != null && speechPoint.Intensity1 > HighIntensityLimit;
        }

        private static void SetWarningText(IAudiometerPanel audiometerPanel, bool high)
        {
            if (audiometerPanel == null)
                return;
            audiometerPanel.WarningText = high ? WpfAndFormsStringResource.WarnHighIntensity : string.Empty;
        }
    }
}
