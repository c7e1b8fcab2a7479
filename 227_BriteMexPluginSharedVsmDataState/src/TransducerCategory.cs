namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// The transducer category for a tone audiogram.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue", Justification = "In C++ this is an enum derived from uint32_t.")]
    [SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames", Justification = "Type defined in Domain Layer.")]
    public enum TransducerCategory : int
    {
        /// <summary>
        /// Phone transducer.
        /// </summary>
        Phone = 0,

        /// <summary>
        /// Insert earphone transducer.
        /// </summary>
        Insert = 1,

        /// <summary>
        /// Free field transducer.
        /// </summary>
        FreeField = 2,

        /// <summary>
        /// Bone transducer.
        /// </summary>
        Bone = 3,

        // names the vsm state store (509) uses: the receiver (phone), the insert phone and the
        // EARTone 3A insert earphone
        Receiver = Phone,
        Sign15 = Insert,
        EarPhone = 4,
        // name the REM configuration (477) uses: the standard (non-phone) transducer category
        Standard = 32768
    }
}
