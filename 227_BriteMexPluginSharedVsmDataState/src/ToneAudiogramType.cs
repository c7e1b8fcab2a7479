namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Applications can use this enumeration to describe the type of a given tone audiogram.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue", Justification = "In C++ this is an enum derived from uint32_t.")]
    [SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames", Justification = "Type defined in Domain Layer.")]
    public enum ToneAudiogramType : int
    {
        /// <summary>
        /// Normal behavioral tonal audiogram.
        /// </summary>
        Standard = 0,

        /// <summary>
        /// Auditory brainstem response (ABR) audiogram.
        /// </summary>
        ABR = 1,

        /// <summary>
        /// Auditory steady-state response (ASSR) tonal audiogram.
        /// </summary>
        ASSR = 2,

        // names the vsm state store (509) uses: a behavioural (TBT) audiogram, one estimated
        // from an electric response (Fit), one entered by hand, and no type
        TBT = Standard,
        Fit = ABR,
        Manual = 3,
        Unknown = 4,
        // names the REM configuration (477) uses: no type, speech, three-tone and six-tone audiograms
        None = Unknown,
        SixTone = 32768,
        Speech = 32769,
        ThreeTone = 32770
    }
}
