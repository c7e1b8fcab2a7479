namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Result of validating the transducer of one channel (or one speaker selection in
    /// multi-speaker mode) against the transducers the audiometer has.
    /// </summary>
    public class TransducerError
    {
        public TransducerError(TransducerErrorStatus status, Transducers? unavailableTransducer, Transducers? replacementTransducer, bool isMultiSpeaker, bool isSerious)
        {
            Status = status;
            UnavailableTransducer = unavailableTransducer;
            ReplacementTransducer = replacementTransducer;
            IsMultiSpeaker = isMultiSpeaker;
            IsSerious = isSerious;
        }

        public TransducerErrorStatus Status { get; private set; }

        /// <summary>The transducer asked for that the audiometer does not have.</summary>
        public Transducers? UnavailableTransducer { get; private set; }

        /// <summary>The transducer chosen instead, if any.</summary>
        public Transducers? ReplacementTransducer { get; private set; }

        public bool IsMultiSpeaker { get; private set; }

        /// <summary>A serious error stops the settings from being applied.</summary>
        public bool IsSerious { get; private set; }
    }
}
