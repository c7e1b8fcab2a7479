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
    }
}
