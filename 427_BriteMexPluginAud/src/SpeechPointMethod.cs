namespace BriteMex.Plugin.Aud
{
    /// <summary>SpeechPointMethod enum defines about stimulus exported to uController</summary>
    public enum SpeechPointMethod
    {
        /// <summary>Choice of stimulus source as defined already in uController software</summary>
        Standard,
        /// <summary>Performs ABLB Test to retrieve SISI value</summary>
        Spiq,
        /// <summary>Performs QuickSin or HINT</summary>
        Spin,

        // name the corrector uses for Spin
        Hint = Spin,
        // names the configuration defaults use
        SPIQ = Spiq,
        // names 423 uses (other version)
        Madison = 12288, RightESideOnly = 12289, TenPercentGuide = 12290,
        // names 433's speech views use: the score by presentation level (the audiogram), by SNR
        // (SPIN, in noise) and with no noise (SPIQ, in quiet)
        presented = Standard, snr = Spin, none = Spiq,
        // names 433's speech graph labels use (other version): no counterpart
        Quick = 22732, Narrow = 22733
    }
}
