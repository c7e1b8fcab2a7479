namespace BriteMex.Plugin.Rem
{
    /// <summary>
    /// One feedback peak found by the feedback detection: its frequency, its level in the probe
    /// curve and its gain over the reference. The measurement storage keeps the list per ear and
    /// the graph draws a warning at each peak (Frequency against AmplitudeAbs or AmplitudeGain).
    /// </summary>
    public class FeedbackInfo
    {
        public double Frequency { get; set; }

        public double AmplitudeAbs { get; set; }

        public double AmplitudeGain { get; set; }
    }
}
