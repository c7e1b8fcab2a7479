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
}
