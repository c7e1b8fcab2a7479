namespace BriteMex.Plugin.Aud
{
    public static class SignalTypeUtil
    {
        /// <summary>
        /// Maps a signal to a masking noise type, keeping the old type when the signal is a
        /// stimulus.
        /// </summary>
        public static MaskingNoiseType GetMaskingNoiseTypeFrom(MaskingNoiseType oldMaskingNoiseType, Signal signal)
        {
            // If the signal isn't masking...
            if (!IsMasking(signal))
            {
                // Just return the old masking setting, we don't care, since we have a stimulus
                return oldMaskingNoiseType;
            }

            // NB: These enum constants ARE NOT aligned, so we need individual evaluation

            // SN
            if (signal == Signal.SpeechNoise)
            {
                return MaskingNoiseType.SN;
            }

            // WN
            if (signal == Signal.WhiteNoise)
            {
                return MaskingNoiseType.WN;
            }

            // NBN
            if (signal == Signal.NBN_Masking)
            {
                return MaskingNoiseType.NBN;
            }

            // TEN
            return MaskingNoiseType.TEN;
        }

        /// <summary>
        /// Exactly these four signals count as masking; every other signal is a stimulus.
        /// </summary>
        public static bool IsMasking(Signal signal)
        {
            switch (signal)
            {
                case Signal.NBN_Masking:
                case Signal.SpeechNoise:
                case Signal.TEN:
                case Signal.WhiteNoise:
                    return true;

                default:
                    return false;
            }
        }

        public static bool IsStimulus(Signal signal)
        {
            return (!IsMasking(signal));
        }
    }
}
