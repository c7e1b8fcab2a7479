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
        AbsoluteLoudnessBalance = ABLB, DigitalIntensityDiscrimination = DLI,
        // names of the version 424 uses
        AudioScan = 12288, AudioStep = 12289, BEAR = 12290, BSA = 12291, DichoticDigits = 12292, FreeField = 12293, HRT = 12294, Invalid = 12295, LongText = 12296, MinimumMasking = 12297, NotInTM = 12298, NotInUse = 12299, Other = 12300, PTB = 12301, STG = 12302, SpeechMapping = 12303, TAT = 12304, TM1 = 12305, TM2 = 12306, Threshold = 12307, TinnitusTest = 12308, UCL = 12309, Unspecified = 12310, WRS = 12311
    }
}
