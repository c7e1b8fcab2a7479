namespace BriteMex.Plugin.Aud
{
    /// <summary>Test modules</summary>
    public enum TM
    {
        /// <summary>Not an audiometry test module</summary>
        NotAud,
        /// <summary>Tone</summary>
        Tone,
        /// <summary>Speech</summary>
        Speech,
        /// <summary>ABLB</summary>
        ABLB,
        /// <summary>SISI</summary>
        SISI,
        /// <summary>MLD</summary>
        MLD,
        /// <summary>DLI</summary>
        DLI,
        /// <summary>QuickSIN</summary>
        QuickSIN,
        /// <summary>LipRead</summary>
        LipRead,
        /// <summary>Bekesy</summary>
        Bekesy,
        /// <summary>Pediatric</summary>
        Pediatric,
        /// <summary>Tinnitus</summary>
        Tinnitus,
        /// <summary>Loudness Scaling</summary>
        LoudnessScaling,
        /// <summary>ANL</summary>
        ANL,
        ExternalSoundSource,
        /// <summary>Generic</summary>
        Generic = int.MaxValue,
        // names the configuration uses
        AbsoluteLoudnessBalance = ABLB, DigitalIntensityDiscrimination = DLI
    }
}
