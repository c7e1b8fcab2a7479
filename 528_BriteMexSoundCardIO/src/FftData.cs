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
    }
}
