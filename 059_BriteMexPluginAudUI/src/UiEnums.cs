namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Which patient response colours an indicator shows (blue: left ear, red: right ear), and
    /// which side is active.
    /// </summary>
    public enum PatientResponseGradient
    {
        NoneVisible,
        TestEarOnly,
        BothVisibleLeftActive,
        BothVisibleRightActive,
        BlueWhite,
        RedWhite,
        BlueWhiteAndRedWhite,
        RedWhiteAndBlueWhite
    }

    /// <summary>
    /// Why a control shows a special text instead of its normal content.
    /// </summary>
    public enum ReasonForSpecialText
    {
        None,
        ManualEntry,
        OtherTestMode,
        ExternalApp,
        DisabledByLicense,
        NoLicense,
        NotLicensed,
        Unsupported,
        UnsupportedHardware,
        AdvStimOnText,
        AdvStimOffText,
        OrangeText,
        YellowText,
        UnknownReasonText,
        Other
    }

    /// <summary>
    /// The value a keyboard entry goes to in a speech result row.
    /// </summary>
    public enum KeyboardTargetPropertyId
    {
        LeftdBLevel,
        RightdBLevel,
        SNR,
        Score,
        WordScore
    }

    /// <summary>
    /// Which context menu a click on a graph opens: the plain one, store only, store and delete,
    /// store as masking threshold, the masking menus, or the selection of a point.
    /// </summary>
    public enum GraphContextMenuMode
    {
        Default,
        StoreOnly,
        StoreAndDelete,
        StoreMaskingThreshold,
        Masking,
        MaskingNoDelete,
        CM_SELECT
    }
}
