namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Turns a masking signal into the display text the caller hands in (the masking hyperlinks of the
    /// Dragonfly and easy control panels). The texts come in the constructor's order: tone, warble, the
    /// text for any other signal, fresh noise, narrow band noise, speech noise, TEN, white noise,
    /// source A, source B, microphone.
    /// </summary>
    internal class EnumConverter
    {
        private readonly string _tone;
        private readonly string _warble;
        private readonly string _default;
        private readonly string _fresh;
        private readonly string _nbn;
        private readonly string _speechNoise;
        private readonly string _ten;
        private readonly string _whiteNoise;
        private readonly string _sourceA;
        private readonly string _sourceB;
        private readonly string _mic;

        public EnumConverter(string tone, string warble, string defaultText, string fresh, string nbn, string speechNoise,
                             string ten, string whiteNoise, string sourceA, string sourceB, string mic)
        {
            _tone = tone;
            _warble = warble;
            _default = defaultText;
            _fresh = fresh;
            _nbn = nbn;
            _speechNoise = speechNoise;
            _ten = ten;
            _whiteNoise = whiteNoise;
            _sourceA = sourceA;
            _sourceB = sourceB;
            _mic = mic;
        }

        /// <summary>
        /// The text of the signal; a signal without a text of its own gives the default text. The callers
        /// also pass the test modality and a flag (the Dragonfly panel false, the easy panel's converter
        /// true); what either should change in the text is not shown anywhere, so neither changes it.
        /// </summary>
        public string Convert(Signal signal, TM testModality, bool flag)
        {
            switch (signal)
            {
                case Signal.Tone:
                    return _tone;
                case Signal.Warble:
                    return _warble;
                // The narrow band stimulus is the fresh noise (EnumUtil.Signal2String gives it the fresh text).
                case Signal.NBN_Stimulus:
                case Signal.FreshNoise:
                    return _fresh;
                case Signal.NBN_Masking:
                    return _nbn;
                case Signal.SpeechNoise:
                    return _speechNoise;
                case Signal.TEN:
                    return _ten;
                case Signal.WhiteNoise:
                    return _whiteNoise;
                case Signal.SourceA:
                    return _sourceA;
                case Signal.SourceB:
                    return _sourceB;
                case Signal.Mic:
                case Signal.Microphone:
                    return _mic;
                default:
                    return _default;
            }
        }
    }
}
