namespace BriteMex.Plugin.Aud
{
    /// <summary>Provides a list of available audiologic signals</summary>
    public enum Signal
    {
        /// <summary>Tone stimulus.</summary>
        Tone,

        /// <summary>Warble stimulus.</summary>
        Warble,

        /// <summary>Narrow band noise ipsilateral (stimulus channel).</summary>
        NBN_Stimulus,

        /// <summary>Narrow band noise contralateral (masking channel).</summary>
        NBN_Masking,

        /// <summary>White noise.</summary>
        WhiteNoise,

        /// <summary>Mic.</summary>
        Mic,

        /// <summary>Channel iSource A.</summary>
        SourceA,

        /// <summary>Channel iSource B.</summary>
        SourceB,

        /// <summary>Channel Source Speech Noise.</summary>
        SpeechNoise,

        /// <summary>TEN signal.</summary>
        TEN,

        /// <summary>ISTS signal.</summary>
        ISTS,
        // names the configuration uses
        Continous, Pulsed, Warble1KHz, Warble2KHz,
        Warble3KHz, SimpleSpeech, SimpleLooping, ComplexLooping,
        ICRA, Music, USSISpeechSpectrum
    };
}
