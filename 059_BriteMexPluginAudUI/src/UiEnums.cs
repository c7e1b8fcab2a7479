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
    /// The buttons of the audiometer panels (WinForms and WPF) that a test modality listens to or
    /// shows and hides. Names of the other panel version stand beside the ones they mean.
    /// </summary>
    public enum ButtonId
    {
        Stimulate,
        Store,
        Save,
        Cancel,
        Instant,
        StimulusLeftSide,
        StimulusRightSide,
        StoreLeftSide,
        StoreRightSide,
        Channel1StimulusButton,
        Channel2StimulusButton,
        Channel1StoreButton,
        Channel2StoreButton,
        MaskingButton,
        UpButton,
        DownButton,
        IncreaseOctaveButton,
        DecreaseOctaveButton,
        ButtonStimulate = Stimulate,
        ButtonStore = Store,
        Stimulate1 = Channel1StimulusButton,
        Stimulate2 = Channel2StimulusButton,
        Store1 = Channel1StoreButton,
        Store2 = Channel2StoreButton,
        Mask = MaskingButton,
        OctaveUp = IncreaseOctaveButton,
        OctUp = IncreaseOctaveButton,
        OctaveDown = DecreaseOctaveButton,
        OctDown = DecreaseOctaveButton
    }

    /// <summary>
    /// The button events a listener is added for.
    /// </summary>
    public enum ButtonEventType
    {
        Click,
        MouseEnter,
        MouseHover,
        MouseLeave,
        Press,
        Release,
        Clicked = Click,
        Hover = MouseHover,
        Leave = MouseLeave
    }

    /// <summary>
    /// The mouse events of a button a listener is added for; MouseRelease is the release that
    /// ends a held press, apart from the up of a click.
    /// </summary>
    public enum ButtonMouseEventType
    {
        MouseDown,
        MouseUp,
        MouseRelease,
        MouseClick,
        MouseRightUp,
        Down = MouseDown,
        Up = MouseUp
    }

    /// <summary>
    /// The spin controls of the audiometer panels: level per side, frequency and the level bars.
    /// </summary>
    public enum SpinUpDownId
    {
        Left,
        Right,
        Frequency,
        LeftRightFrequency,
        SISIFrequency,
        Tone,
        FreqBar,
        LeftSetLevelBar,
        RightSetLevelBar,
        SpinUpDownLeft = Left,
        SpinUpDownRight = Right,
        FrequencySpinner = Frequency,
        SpinUpDownFrequency = Frequency
    }
}
