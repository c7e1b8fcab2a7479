namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// The QuickSin Test can be run in various modes
    /// </summary>
    public enum QuickSinTestType
    {
        /// <summary>A Standard (bilateral) QuickSin test.</summary>
        Standard,

        /// <summary>An (omnidirectional) QuickSin test.</summary>
        Omni,

        /// <summary>A directional QuickSin test.</summary>
        Directional,

        /// <summary>A Higher-frequency enhancement (HFE) QuickSin test.</summary>
        HFE,

        /// <summary>A Higher-frequency enhancement Listening Program (HFELP) QuickSin test.</summary>
        HFELP,

        /// <summary>A QuickSin practice mode.</summary>
        Practice,
        // names the configuration uses
        QUICK_SIN_STANDARD = Standard, QUICK_SIN_OMNI = Omni, QUICK_SIN_DIRECTIONAL = Directional, QUICK_SIN_HIGH_FREQUENCY_EMPHASIS = HFE,
        QUICK_SIN_HIGH_FREQUENCY_EMPHASIS_LOW_PASS = HFELP, QUICK_SIN_PRACTICE = Practice,
        // names of the version 424 uses
        SNRInQuietBabble = 12288, SNRInQuietWN = 12289,
        // names 423 uses (other version)
        QuickSIN = 12290, SplitListQuickSINLowPredictability = 12291,
        // names 432 uses (other version) (AZBio), no counterpart
        MultiTalkerLeft = 28672, MultiTalkerRight = 28673,
        // names the audiometry external reporting (287) uses (other version): no counterpart
        TargetMale_SnrOneToFive_Online = 45056, TargetMale_SnrFiveToZero_Online = 45057, TargetMale_SnrZeroToM5_Online = 45058, TargetMale_SnrOneToFive_Offline = 45059, TargetMale_SnrFiveToZero_Offline = 45060, TargetMale_SnrZeroToM5_Offline = 45061
    }
}
