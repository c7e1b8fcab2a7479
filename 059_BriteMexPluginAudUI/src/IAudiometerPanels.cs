using System;
using System.Drawing;
using System.Windows.Forms;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The audiometer panel of a test screen (WinForms 430 AudiometerPanel*, WPF 433
    /// AudiometerPanelWpfVm), as the test modalities and panel processes (432) drive it: the level,
    /// routing, symbols and texts of both sides and the responses of the patient.
    /// </summary>
    public interface IAudiometerPanel
    {
        bool ControlsVisible { set; }

        BinauralMode BinauralMode { set; }

        bool IsLeftSpinUpDownVisible { set; }

        bool IsRightSpinUpDownVisible { set; }

        bool LeftEnableSilentMode { set; }

        bool RightEnableSilentMode { set; }

        bool PossiblySetConfiguration(IConfiguration config);

        bool PossiblyUpdateFromConfiguration();

        void SetLabelText(StimulusMasking sm, string text);

        void SetLabelText(RightLeft rl, string text);

        void PatientResponse(bool? leftResponseOn, bool? rightResponseOn);

        void SetChannelInfo(RightLeft rightOrLeft, string intensity, EarStates routing, bool masking);

        void Stimulus(SoundStatus soundStatusLeft, SoundStatus soundStatusRight);

        void MeasCond(string measCond, RightLeft side);

        void SetSpecialText(SpecialText text);

        void AddSpinUpDownEventListener(EventHandler<EventArgs<bool>> listener, RightLeft rightLeft, bool increase);

        void RemoveSpinUpDownEventListener(EventHandler<EventArgs<bool>> listener, RightLeft rightLeft, bool increase);

        void SetSymbols(Image symbolLeft, Image symbolRight, IEmfSymbolVM emfSymbolLeft, IEmfSymbolVM emfSymbolRight);

        void SetSymbols(RightLeft placement, Image symbol1, Image symbol2, IEmfSymbolVM emfSymbol1, IEmfSymbolVM emfSymbol2);

        void HideSymbols();

        /// <summary>
        /// The warning line of the panel (430 AudiometerPanelBase, 433 AudiometerPanelWpfVm); empty
        /// hides it. Set by TestModalityUtil.
        /// </summary>
        string WarningText { set; }

        // the test the panel is set up for (the test modalities call the one of their test once)
        void SetIsToneToTrue();

        void SetIsTinnitusToTrue();

        void SetIsSpeechToTrue();

        void SetIsLipReadToTrue();

        void SetIsMadsToTrue();

        void SetIsMldToTrue();
    }

    /// <summary>
    /// The panel of the pure-tone screens (and Bekesy): frequency, both channels, the stimulus and
    /// store buttons and the spin controls by id.
    /// </summary>
    public interface IAudiometerPanelTone : IAudiometerPanel
    {
        bool TwoChannels { set; }

        bool FrequencyEnableSilentMode { set; }

        void Frequency(string value, bool showHzLabel = true);

        void PossiblyPatientResponse(bool? leftResponderOn, bool? rightResponderOn);

        ReasonForSpecialText GetReasonForSpecialText();

        void SetButtonVisibility(ButtonId buttonId, bool showOrHide);

        void AddSpinUpDownEventListener(EventHandler<EventArgs<bool>> listener, SpinUpDownId spinUpDownId, bool increase);

        void RemoveSpinUpDownEventListener(EventHandler<EventArgs<bool>> listener, SpinUpDownId spinUpDownId, bool increase);

        void AddButtonEventListener(MouseEventHandler listener, ButtonId buttonId, ButtonMouseEventType eventType);

        void RemoveButtonEventListener(MouseEventHandler listener, ButtonId buttonId, ButtonMouseEventType eventType);

        void AddButtonEventListener(EventHandler listener, ButtonId buttonId, ButtonEventType eventType);

        void RemoveButtonEventListener(EventHandler listener, ButtonId buttonId, ButtonEventType eventType);
    }

    /// <summary>
    /// The tinnitus panel: the tone panel with its up and down buttons enabled as the match goes.
    /// </summary>
    public interface IAudiometerPanelTinnitus : IAudiometerPanelTone
    {
        void EnableOrDisableButtonUp(bool enable);

        void EnableOrDisableButtonDown(bool enable);
    }

    /// <summary>
    /// The SISI panel: the test frequency, the buttons and the spin controls by id.
    /// </summary>
    public interface IAudiometerPanelSISI : IAudiometerPanel
    {
        void SetFrequency(string value);

        void AddButtonEventListener(EventHandler listener, ButtonId buttonId, ButtonEventType eventType);

        void RemoveButtonEventListener(EventHandler listener, ButtonId buttonId, ButtonEventType eventType);

        void AddSpinUpDownEventListener(EventHandler<EventArgs<bool>> listener, SpinUpDownId spinUpDownId, bool increase);

        void RemoveSpinUpDownEventListener(EventHandler<EventArgs<bool>> listener, SpinUpDownId spinUpDownId, bool increase);
    }

    /// <summary>
    /// The DLI panel: the test frequency, the buttons (clicks and mouse events, visibility) and the
    /// spin controls by id.
    /// </summary>
    public interface IAudiometerPanelDLI : IAudiometerPanel
    {
        bool IsFrequencySpinUpDownVisible { set; }

        void SetFrequency(string value);

        void AddButtonEventListener(EventHandler listener, ButtonId buttonId, ButtonEventType eventType);

        void RemoveButtonEventListener(EventHandler listener, ButtonId buttonId, ButtonEventType eventType);

        void AddButtonEventListener(MouseEventHandler listener, ButtonId buttonId, ButtonMouseEventType eventType);

        void AddSpinUpDownEventListener(EventHandler<EventArgs<bool>> listener, SpinUpDownId spinUpDownId, bool increase);

        void RemoveSpinUpDownEventListener(EventHandler<EventArgs<bool>> listener, SpinUpDownId spinUpDownId, bool increase);

        void SetButtonVisibility(ButtonId buttonId, bool showOrHide);
    }

    /// <summary>
    /// The MLD panel: the test frequency.
    /// </summary>
    public interface IAudiometerPanelMLD : IAudiometerPanel
    {
        void SetFrequency(string value);

        bool IsFrequencySpinUpDownVisible { set; }

        void AddButtonEventListener(EventHandler listener, ButtonId buttonId, ButtonEventType eventType);

        void AddButtonEventListener(MouseEventHandler listener, ButtonId buttonId, ButtonMouseEventType eventType);

        void AddSpinUpDownEventListener(EventHandler<EventArgs<bool>> listener, SpinUpDownId spinUpDownId, bool increase);

        void SetButtonVisibility(ButtonId buttonId, bool showOrHide);
    }

    /// <summary>
    /// The ABLB panel: the test frequency.
    /// </summary>
    public interface IAudiometerPanelABLB : IAudiometerPanel
    {
        void SetFrequency(string value);
    }

    /// <summary>
    /// The speech panel: the VU meter and the score, word score and word count texts.
    /// </summary>
    public interface IAudiometerPanelSpeech : IAudiometerPanel
    {
        void VuMeter(float dBLeft, float dBRight);

        void SpeechScore(string value);

        void SpeechWordsScore(string value);

        void VisibleSpeechWordsScore(bool visible);

        void SpeechCount(string value);
    }

    /// <summary>
    /// The QuickSIN panel: the VU meter and the word and list counter.
    /// </summary>
    public interface IAudiometerPanelQuickSIN : IAudiometerPanel
    {
        bool ShowQuickSinCounter { set; }

        int NumberOfQuickSinWordsCurrentlyScored { get; set; }

        int TotalNumberOfScorableQuickSinWords { get; set; }

        int CurrentQuickSinListIndex { get; set; }

        int TotalNumberOfQuickSinLists { get; set; }

        void VuMeter(float dBLeft, float dBRight);

        /// <summary>
        /// Lays the panel out for QuickSIN and shows its counter (430 QuickSINTestModality calls it
        /// once; both panels have it).
        /// </summary>
        void SetIsQuickSinToTrue();
    }

    /// <summary>
    /// The lip-reading panel: the VU meter and the word counter, score and list name.
    /// </summary>
    public interface IAudiometerPanelLipRead : IAudiometerPanel
    {
        bool ShowLipReadCounter { set; }

        int NumberOfLipReadWordsCurrentlyScored { set; }

        int TotalNumberOfScorableLipReadWords { set; }

        int LipReadScorePercentage { set; }

        string CurrentLipReadListName { set; }

        void VuMeter(float dBLeft, float dBRight);
    }

    /// <summary>
    /// The ANL panel: the VU meter.
    /// </summary>
    public interface IAudiometerPanelANL : IAudiometerPanel
    {
        void VuMeter(float dBLeft, float dBRight);
    }

    /// <summary>
    /// A panel whose spin controls also turn with the mouse wheel over them.
    /// </summary>
    public interface IAudiometerPanelWheelOver
    {
        void WheelChanged(int delta, SpinUpDownId spinUpDown);
    }
}
