namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// The buttons of the audiometer panels (WinForms and WPF) that a test modality listens to or
    /// shows and hides. Names of the other panel version stand beside the ones they mean.
    /// </summary>
    public enum ButtonId
    {
        Save,
        Cancel,
        Channel1StimulusButton,
        Channel2StimulusButton,
        Channel1StoreButton,
        Channel2StoreButton,
        MaskingButton,
        IncreaseOctaveButton,
        DecreaseOctaveButton,
        // the test screens' names (430): the tone view names the channels' buttons by their sides
        // (left is channel 1); DLI, SISI and tinnitus present and store on channel 1, MLD stores on
        // channel 2 (the MLD store of AudiometerPanelWpfVm); the tinnitus up and down buttons step
        // the octave
        Stimulate = Channel1StimulusButton,
        Store = Channel1StoreButton,
        Instant = Channel1StimulusButton,
        StimulusLeftSide = Channel1StimulusButton,
        StimulusRightSide = Channel2StimulusButton,
        StoreLeftSide = Channel1StoreButton,
        StoreRightSide = Channel2StoreButton,
        UpButton = IncreaseOctaveButton,
        DownButton = DecreaseOctaveButton,
        ButtonStimulate = Stimulate,
        ButtonStore = Channel2StoreButton,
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
        MouseLeave,
        Press,
        Release,
        Clicked = Click,
        MouseHover = MouseEnter,
        Hover = MouseHover,
        Leave = MouseLeave
    }

    /// <summary>
    /// The mouse events of a button a listener is added for: the press (MouseDown) and the release
    /// (MouseUp) that ends it.
    /// </summary>
    public enum ButtonMouseEventType
    {
        MouseDown,
        MouseUp,
        MouseClick,
        MouseRightUp,
        MouseRelease = MouseUp,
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
        // the frequency spinner as Bekesy, MLD and tinnitus name it; the level bars and frequency
        // bar are the panel's own spinners under their wheel names
        LeftRightFrequency = Frequency,
        SISIFrequency = Frequency,
        Tone = Frequency,
        FreqBar = Frequency,
        LeftSetLevelBar = Left,
        RightSetLevelBar = Right,
        SpinUpDownLeft = Left,
        SpinUpDownRight = Right,
        FrequencySpinner = Frequency,
        SpinUpDownFrequency = Frequency
    }
}
