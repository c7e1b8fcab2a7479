namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
    /// <summary>
    /// The microphones of a probe whose signals an FFT measurement takes: the reference
    /// microphone outside the ear, the probe-tube microphone, both, or the calibration input.
    /// </summary>
    public enum Microphones
    {
        None,
        Reference,
        Probe,
        Both,
        Calib,
        // short name the REM calibration (481) uses
        Ref = Reference,
        // The device's microphone channels by number, as the vsm service (523) names them
        // (no counterpart)
        Zero = 24576,
        One = 24577,
        Two = 24578,
        Three = 24579,
        // Names the REM device manager (481) uses for the same microphones
        RefMic = Reference,
        ReferenceOnly = Reference,
        TwoMic = Both,
        Off = None,
        Empty = None,
        // microphones of another probe layout, no counterpart above
        FrontOnly = 32768,
        EnMic = 32769,
        MicroSweepMic = 32770,
        // The REM service interface's (489) names: the measurement (probe) microphone, microphone two
        Measurement = Probe,
        Microphone2 = Two,
    }

    /// <summary>
    /// The layout of the measurement packets the device sends back.
    /// </summary>
    public enum MeasurementPacketStyle
    {
        Default,
        Probe,
        // packets with the peak curve (vsm service 523; no counterpart)
        WithPeakCurve = 24576,
        // The packet style the REM occlusion-effect measurement asks for
        Microphone_1X_Interleaved = 32768,
        // The REM service interface's (489) names: the default style; the others no counterpart
        Normal = Default,
        Single = 53248,
        Binaural = 53249,
        BinauralHighResolution = 53250,
        RemDev3p2 = 53251,
    }

    /// <summary>
    /// The set-up of one FFT measurement of the device: the ear side, the FFT rate and averaging,
    /// the microphones for the reference and for the spectra, the peak hold/fall of the peak
    /// curves (ms, ms and tenths of a dB per step) and the packet style.
    /// </summary>
    /// <summary>The FFT time window: Hann, or Hainish (no Hann window) for the REM service's prop-mic and ambient measurements.</summary>
    public enum FftWindow
    {
        Hann,
        Hainish
    }

    public class FftParameters
    {
        public FftParameters()
        {
        }

        public FftParameters(Plugin.EarStates side, FftRate rate, AveragingLevel averaging,
            Microphones referenceMicrophones, Microphones spectraMicrophones,
            int peakHoldTimeMS, int peakFallTimeMS, int peakFallStepdB10, MeasurementPacketStyle packetStyle)
        {
            Side = side;
            Rate = rate;
            Averaging = averaging;
            ReferenceMicrophones = referenceMicrophones;
            SpectraMicrophones = spectraMicrophones;
            PeakHoldTimeMS = peakHoldTimeMS;
            PeakFallTimeMS = peakFallTimeMS;
            PeakFallStepdB10 = peakFallStepdB10;
            PacketStyle = packetStyle;
        }

        /// <summary>The ear(s) measured; routing may narrow Both to the ear of a mono probe.</summary>
        public Plugin.EarStates Side { get; set; }

        public FftRate Rate { get; set; }

        public AveragingLevel Averaging { get; set; }

        public Microphones ReferenceMicrophones { get; set; }

        public Microphones SpectraMicrophones { get; set; }

        public int PeakHoldTimeMS { get; set; }

        public int PeakFallTimeMS { get; set; }

        public int PeakFallStepdB10 { get; set; }

        public MeasurementPacketStyle PacketStyle { get; set; }

        /// <summary>Filtering of the VU levels sent with the spectra.</summary>
        public VuFilter VuFilter { get; set; }

        public FftWindow FftWindow { get; set; }
    }
}
