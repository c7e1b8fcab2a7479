namespace BriteMex.SoundCardIO
{
    /// <summary>
    /// The magnitude spectra of both input channels of one analysis block, bin n being at
    /// n × FrequencyResolution Hz.
    /// </summary>
    public class FftData
    {
        public double[] Ch1Fft { get; set; }

        public double[] Ch2Fft { get; set; }

        public double FrequencyResolution { get; set; }

        /// <summary>
        /// Samples the spectra were computed from.
        /// </summary>
        public int NumberOfWindowSamples { get; set; }

        /// <summary>
        /// Largest sample magnitude of each channel since the last spectrum (1 is full scale).
        /// </summary>
        public double? MaxPcmAmplitudeCh1 { get; set; }

        public double? MaxPcmAmplitudeCh2 { get; set; }

        /// <summary>
        /// The channel reached full scale since the last spectrum.
        /// </summary>
        public bool ClipWarningCh1 { get; set; }

        public bool ClipWarningCh2 { get; set; }

        /// <summary>
        /// Channel 1's spectrum in the bands of an ISO R series (linear or in dB).
        /// </summary>
        public double[] Ch1RFft(DspLib.IsoRSeries isoRSeries, bool inDb)
        {
            return DspLib.ConvertToIsoR(Ch1Fft, FrequencyResolution, isoRSeries, inDb);
        }

        public double[] Ch2RFft(DspLib.IsoRSeries isoRSeries, bool inDb)
        {
            return DspLib.ConvertToIsoR(Ch2Fft, FrequencyResolution, isoRSeries, inDb);
        }

        /// <summary>
        /// Channel 1's spectrum as text for the log: resolution, then the lines in dB.
        /// </summary>
        public string GetMegaDebugString()
        {
            return DebugString(Ch1Fft);
        }

        public string GetMegaDebugStringCh2()
        {
            return DebugString(Ch2Fft);
        }

        private string DebugString(double[] fft)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder("df=" + FrequencyResolution.ToString("F3") + ":");
            if (fft != null)
                foreach (double v in fft)
                    sb.Append(' ').Append(DspLib.AbsTodB(v, -200).ToString("F1"));
            return sb.ToString();
        }
    }
}
