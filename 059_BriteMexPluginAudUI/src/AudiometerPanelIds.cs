namespace BriteMex.Plugin.Aud
{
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
