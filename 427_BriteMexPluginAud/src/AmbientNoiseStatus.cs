namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Ambient noise status stored with a tone or speech point: the evaluation, the largest level
    /// above the permissible level (dB) and the frequency (Hz) where it was found.
    /// The default value is a point without ambient noise measurement.
    /// </summary>
    public struct AmbientNoiseStatus
    {
        /// <summary>No ambient noise evaluation (e.g. the channel was off).</summary>
        public static readonly AmbientNoiseStatus ANNone = default(AmbientNoiseStatus);
        public static readonly AmbientNoiseStatus ChannelOff = default(AmbientNoiseStatus);

        public Status Status { get; set; }

        public double MaximumRelativeAmbientNoiseLevel { get; set; }

        public int FrequencyOfMaximumRelativeAmbientNoiseLevel { get; set; }

        public MpanlStandard Standard { get; set; }
    }
}
