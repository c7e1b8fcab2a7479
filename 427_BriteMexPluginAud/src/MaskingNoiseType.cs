namespace BriteMex.Plugin.Aud
{
    /// <summary>Describes masking noise type.</summary>
    public enum MaskingNoiseType
    {
        /// <summary>
        /// Abbreviated noise type names; the values run in declaration order from zero.
        /// </summary>
        NBN,
        WN,
        SN,
        TEN,
        /// <summary>No masking noise</summary>
        NoMasking,
        // names the configuration defaults use
        Speech = SN,
        // names the configuration uses
        White = WN,
        // names the tone settings use
        Narrowband = NBN, Speechspectrum = SN, WhiteNoise = WN,
        // names 433's tone stimulus settings use
        NbmOctave = NBN, Wn = WN, Ten = TEN,
        SpeechNoise = SN, GWN = WN
    }
}
