/*
 * Drives an audiometer control panel in WPF for either tone or speech testing; the mode is fixed
 * by the constructor's isTone flag. State arrives through SetConfiguration, which runs once with
 * the configuration, through UpdateControl, which runs with each new set of measurement settings,
 * and through UpdateControlFromConfig and UpdateControlFromNotification. These copy values into
 * bindable properties and recompute which buttons are selectable, using calculator classes that
 * get the current stimulus and masking channels. User actions arrive as DelegateCommands, which
 * resolve the channel from the audiometer and forward a CPCommandID and an argument to the event
 * raiser. Most commands leave the displayed properties alone, so the panel follows the settings
 * that come back through UpdateControl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NorsaVel.WpfMvvm;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first.
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// Each bindable property below reads and writes its value through the base class's GetValue
    /// and SetValue under a string key, so a getter and its setter must use the same key. The
    /// properties have no backing fields of their own.
    /// </summary>
    internal sealed class ControlPanelDragonflyVm : ViewModelBase
    {
        /// <summary>
        /// Every outgoing command, connect or cancel click and dialog request goes out through this
        /// object; the view model itself only reads from the audiometer.
        /// </summary>
        private readonly IEventRaiser _eventRaiser;
        /// <summary>
        /// Null until SetConfiguration. UpdateControlFromConfig, OpenOrCloseMalDialogCommandExecute
        /// and the calculators get it without a null check, so SetConfiguration has to come before
        /// them.
        /// </summary>
        private IConfiguration _config;
        /// <summary>
        /// Holds the last settings passed to UpdateControl, cast to the concrete type. It is null
        /// before the first UpdateControl, yet GetRouting, the masking hyperlink text and masking
        /// routing selectability read through it.
        /// </summary>
        private MeasurementSettings _measurementSettings;
        /// <summary>
        /// Filled by UpdateStimulusTransducer from the stimulus channel's condition.
        /// SetStimulusTransducerAndAided turns the two flags back into an AidedCondition to decide
        /// whether an aided-condition command is needed.
        /// </summary>
        private bool _isAided1;
        private bool _isAided2;
        /// <summary>
        /// Permission flags, all assigned in SetGuiConfiguration: the transducer, masking and
        /// binaural ones to true, and the source A and source B ones to !IsTone. They filter the
        /// lists of transducers, routings and signals that the calculators choose from.
        /// </summary>
        private bool _isBinauralStimulusAllowedByConfig;
        private bool _isInsertStimulusAllowedByConfig;
        private bool _isPhoneStimulusAllowedByConfig;
        private bool _isBoneStimulusAllowedByConfig;
        private bool _isUnaidedSfStimulusAllowedByConfig;
        private bool _isAided1SfStimulusAllowedByConfig;
        private bool _isAided2SfStimulusAllowedByConfig;
        private bool _isInsertMaskingAllowedByConfig;
        private bool _isPhoneMaskingAllowedByConfig;
        private bool _isBoneMaskingAllowedByConfig;
        private bool _isSfMaskingAllowedByConfig;
        private bool _isSourceAStimulusAllowedByConfig;
        private bool _isSourceBStimulusAllowedByConfig;
        /// <summary>
        /// Set for the duration of UpdateControl. While it is set, SetSnrCommandExecute returns
        /// early, so SNR values pushed into bound controls are not sent back out as commands.
        /// </summary>
        private bool _insideUpdateControl;

        /// <summary>
        /// Sets display defaults before any settings arrive: the insert button is offered instead
        /// of the phone button, the unaided speaker button is visible and the speech source is
        /// source A. IsTone is fixed here for good, because its setter is private and
        /// SetGuiConfiguration derives the signal and curve permissions from it.
        /// </summary>
        public ControlPanelDragonflyVm(IEventRaiser eventRaiser, bool isTone)
        {
            _eventRaiser = eventRaiser;
            IsTone = isTone;

            AlwaysTrue = true;
            AlwaysFalse = false;

            AllowInsertButtonToBeShown = true;
            AllowPhoneButtonToBeShown = false;

            ShowSpeakerButton = true;
            ShowSpeakerButtonAided1 = ShowSpeakerButtonAided2 = false;

            SpeechStimulusSource = Signal.SourceA;
            IsSpeechStimulusSourceEqualToSourceB = false;

            // Commands are created once here, so bindings find them from construction on; the
            // execute methods run later against whatever state SetConfiguration and UpdateControl
            // have filled in.
            SetRoutingCommand = new DelegateCommand<RoutingSelection>(SetRoutingCommandExecute);
            ToggleEarCommand = new DelegateCommand(ToggleEarCommandExecute);
            VmConnectCommand = new DelegateCommand(VmConnectCommandExecute);
            CancelConnectCommand = new DelegateCommand(CancelConnectCommandExecute);

            ToggleCurveSelectionToneCommand = new DelegateCommand(ToggleCurveSelectionToneCommandExecute);
            SetCurveSelectionToneCommand = new DelegateCommand<ToneMeasurementType>(SetCurveSelectionToneCommandExecute);
            ToggleCurveSelectionSpeechCommand = new DelegateCommand(ToggleCurveSelectionSpeechCommandExecute);
            SetCurveSelectionSpeechCommand = new DelegateCommand<SpeechMeasurementType>(SetCurveSelectionSpeechCommandExecute);
            SetSnrModeCommand = new DelegateCommand<SnrMode>(SetSnrModeCommandExecute);
            // This command takes the event args of a value-changed event, so its handler reads
            // NewValue instead of a plain number.
            SetSnrCommand = new DelegateCommand<System.Windows.RoutedPropertyChangedEventArgs<Object>>(SetSnrCommandExecute);

            ToggleStimulusTransducerCommand = new DelegateCommand<TransducerGroup>(ToggleStimulusTransducerCommandExecute);
            SetStimulusTransducerCommand = new DelegateCommand<TransducerSelectionWithAided>(SetStimulusTransducerCommandExecute);

            ToggleMaskingTransducerCommand = new DelegateCommand(ToggleMaskingTransducerCommandExecute);
            SetMaskingTransducerCommand = new DelegateCommand<TransducerSelection>(SetMaskingTransducerCommandExecute);
            ToggleMaskingCommand = new DelegateCommand(ToggleMaskingCommandExecute);
            SetMaskingSignalCommand = new DelegateCommand<Signal>(SetMaskingSignalCommandExecute);
            SetMaskingRoutingCommand = new DelegateCommand<IpsiContraBinaural>(SetMaskingRoutingCommandExecute);

            SetStimulusSignalCommand = new DelegateCommand<Signal>(SetStimulusSignalCommandExecute);
            SetSoundSourceCommand = new DelegateCommand<SoundSource>(SetSoundSourceCommandExecute);

            TogglePulsedCommand = new DelegateCommand(TogglePulsedCommandExecute);
            ToggleStimLockCommand = new DelegateCommand(ToggleStimLockCommandExecute);
            ToggleTrackingCommand = new DelegateCommand(ToggleTrackingCommandExecute);
            SetStepSizeCommand = new DelegateCommand<StepSize>(SetStepSizeCommandExecute);

            ToggleStimulusSignalCommand = new DelegateCommand(ToggleStimulusSignalCommandExecute);

            OpenOrCloseMalDialogCommand = new DelegateCommand(OpenOrCloseMalDialogCommandExecute);
            OpenTestSelectorCommand = new DelegateCommand(OpenTestSelectorCommandExecute);
            OpenOrCloseTalkForwardDialogCommand = new DelegateCommand(OpenOrCloseTalkForwardDialogCommandExecute);
        }

        /// <summary>
        /// Order matters. _config is stored first because every following step reads it, and
        /// SetGuiConfiguration fills the permission flags before UpdateControlFromConfig and the
        /// transducer selectability read them. The OptionsChanged subscription is added last, once
        /// the panel state has been built.
        /// </summary>
        internal void SetConfiguration(IConfiguration value)
        {
            _config = value;
            SetGuiConfiguration();
            UpdateControlFromConfig();
            UpdateStimulusTransducerSelectability();
            // From here on, each runtime options change reruns UpdateControlFromConfig through
            // OnRuntimeStateChanged.
            _config.RuntimeState.OptionsChanged += OnRuntimeStateChanged;
        }

        /// <summary>
        /// Refreshes only the state taken from the configuration (context menu, dialog flag,
        /// pulsed); selectability is not recomputed on this path.
        /// </summary>
        private void OnRuntimeStateChanged(object sender, EventArgs eventArgs)
        {
            UpdateControlFromConfig();
        }

        public bool IsTone
        {
            get { return GetValue<bool>("IsTone"); }
            private set { SetValue<bool>("IsTone", value); }
        }

        public ConnectionState TheConnectionState
        {
            get { return GetValue<ConnectionState>("TheConnectionState"); }
            internal set
            {
                SetValue<ConnectionState>("TheConnectionState", value);
                // The _config check skips the recompute before SetConfiguration has run. Other
                // states trigger no recompute here, so selectability comes back through
                // UpdateSelectability or SetConfiguration.
                if (_config != null && value == ConnectionState.Disconnected)
                {
                    //To make tranducers unusable when not connected
                    UpdateStimulusTransducerSelectability();
                }
            }
        }

        /// <summary>
        /// The curve selection, SNR, routing and stimulus transducer properties mirror the current
        /// measurement settings. UpdateControl writes them, and the toggle commands read them as
        /// the starting point for the next value.
        /// </summary>
        public ToneMeasurementType CurveSelectionTone
        {
            get { return GetValue<ToneMeasurementType>("CurveSelectionTone"); }
            set { SetValue<ToneMeasurementType>("CurveSelectionTone", value); }
        }

        public SpeechMeasurementType CurveSelectionSpeech
        {
            get { return GetValue<SpeechMeasurementType>("CurveSelectionSpeech"); }
            set { SetValue<SpeechMeasurementType>("CurveSelectionSpeech", value); }
        }

        public SnrMode TheSnrMode
        {
            get { return GetValue<SnrMode>("TheSnrMode"); }
            set { SetValue<SnrMode>("TheSnrMode", value); }
        }

        public short TheSnr
        {
            get { return GetValue<short>("TheSnr"); }
            set { SetValue<short>("TheSnr", value); }
        }

        public RoutingSelection TheRouting
        {
            get { return GetValue<RoutingSelection>("TheRouting"); }
            set { SetValue<RoutingSelection>("TheRouting", value); }
        }

        public TransducerSelectionWithAided StimulusTransducer
        {
            get { return GetValue<TransducerSelectionWithAided>("StimulusTransducer"); }
            set { SetValue<TransducerSelectionWithAided>("StimulusTransducer", value); }
        }

        public bool AllowInsertButtonToBeShown
        {
            get { return GetValue<bool>("AllowInsertButtonToBeShown"); }
            set { SetValue<bool>("AllowInsertButtonToBeShown", value); }
        }

        public bool AllowPhoneButtonToBeShown
        {
            get { return GetValue<bool>("AllowPhoneButtonToBeShown"); }
            set { SetValue<bool>("AllowPhoneButtonToBeShown", value); }
        }

        public bool IsContextMenuEnabled
        {
            get { return GetValue<bool>("IsContextMenuEnabled"); }
            set { SetValue<bool>("IsContextMenuEnabled", value); }
        }

        /// <summary>
        /// Chooses which of the insert and phone buttons is shown next to the speaker button. If
        /// neither is selectable, both are hidden. If only one is selectable, it is shown and the
        /// other stays hidden by the earlier checks. If both are selectable and the stimulus is an
        /// air transducer, the current one is shown. If both are selectable and the stimulus is
        /// bone or speaker, both flags keep their previous values.
        /// </summary>
        private void UpdateAllowXyzToBeShown(TransducerSelectionWithAided stimulusTransducer)
        {
            if (!IsPhoneSelectable)
            {
                AllowPhoneButtonToBeShown = false;
            }

            if (!IsInsertSelectable)
            {
                AllowInsertButtonToBeShown = false;
            }

            if (IsPhoneSelectable && !IsInsertSelectable)
            {
                AllowPhoneButtonToBeShown = true; //The choice is between Speaker and Phone
            }

            if (IsInsertSelectable && !IsPhoneSelectable)
            {
                AllowInsertButtonToBeShown = true; //The choice is between Speaker and Insert
            }

            if (IsInsertSelectable && IsPhoneSelectable && stimulusTransducer.IsAir())
            {
                // When both are selectable, exactly one flag ends true: Insert shows the insert
                // button, and any other air transducer, such as Phone, shows the phone button.
                AllowInsertButtonToBeShown = stimulusTransducer == TransducerSelectionWithAided.Insert;
                AllowPhoneButtonToBeShown = !AllowInsertButtonToBeShown;
            }
        }

        /// <summary>
        /// The three speaker-button flags change only when UpdateStimulusTransducer sees a new
        /// speaker value. After a switch to phone or bone, they keep the last speaker choice for
        /// when the speaker comes back.
        /// </summary>
        public bool ShowSpeakerButton
        {
            get { return GetValue<bool>("ShowSpeakerButton"); }
            set { SetValue<bool>("ShowSpeakerButton", value); }
        }

        public bool ShowSpeakerButtonAided1
        {
            get { return GetValue<bool>("ShowSpeakerButtonAided1"); }
            set { SetValue<bool>("ShowSpeakerButtonAided1", value); }
        }

        public bool ShowSpeakerButtonAided2
        {
            get { return GetValue<bool>("ShowSpeakerButtonAided2"); }
            set { SetValue<bool>("ShowSpeakerButtonAided2", value); }
        }

        /// <summary>
        /// UpdateControl sets this from whether the stimulus channel is free field.
        /// </summary>
        public bool IsStimulusSpeaker
        {
            get { return GetValue<bool>("IsStimulusSpeaker"); }
            set { SetValue<bool>("IsStimulusSpeaker", value); }
        }

        public TransducerSelection MaskingTransducer
        {
            get { return GetValue<TransducerSelection>("MaskingTransducer"); }
            set { SetValue<TransducerSelection>("MaskingTransducer", value); }
        }

        public bool IsMaskingOn
        {
            get { return GetValue<bool>("IsMaskingOn"); }
            set { SetValue<bool>("IsMaskingOn", value); }
        }

        public bool IsDualStimulus
        {
            get { return GetValue<bool>("IsDualStimulus"); }
            set { SetValue<bool>("IsDualStimulus", value); }
        }

        public Signal MaskingSignal
        {
            get { return GetValue<Signal>("MaskingSignal"); }
            set { SetValue<Signal>("MaskingSignal", value); }
        }

        /// <summary>
        /// UpdateControl derives the three masking-side flags: ipsi is forced false whenever
        /// binaural masking is on, while contra is taken from the routing unchanged.
        /// </summary>
        public bool IsIpsiMasking
        {
            get { return GetValue<bool>("IsIpsiMasking"); }
            set { SetValue<bool>("IsIpsiMasking", value); }
        }

        public bool IsContraMasking
        {
            get { return GetValue<bool>("IsContraMasking"); }
            set { SetValue<bool>("IsContraMasking", value); }
        }

        public bool IsBinauralMasking
        {
            get { return GetValue<bool>("IsBinauralMasking"); }
            set { SetValue<bool>("IsBinauralMasking", value); }
        }

        public Signal StimulusSignal
        {
            get { return GetValue<Signal>("StimulusSignal"); }
            set { SetValue<Signal>("StimulusSignal", value); }
        }

        /// <summary>
        /// Both this flag and the next are derived in UpdateControl only after StimulusSignal and
        /// MaskingSignal have been assigned.
        /// </summary>
        public bool IsStimulusSignalSourceAOrSourceB
        {
            get { return GetValue<bool>("IsStimulusSignalSourceAOrSourceB"); }
            set { SetValue<bool>("IsStimulusSignalSourceAOrSourceB", value); }
        }

        public bool AreStimulusAndMaskingTheSameSignal
        {
            get { return GetValue<bool>("AreStimulusAndMaskingTheSameSignal"); }
            set { SetValue<bool>("AreStimulusAndMaskingTheSameSignal", value); }
        }

        public Signal SpeechStimulusSource
        {
            get { return GetValue<Signal>("SpeechStimulusSource"); }
            set { SetValue<Signal>("SpeechStimulusSource", value); }
        }

        public bool IsSpeechStimulusSourceEqualToSourceB
        {
            get { return GetValue<bool>("IsSpeechStimulusSourceEqualToSourceB"); }
            set { SetValue<bool>("IsSpeechStimulusSourceEqualToSourceB", value); }
        }

        public SoundSource SpeechSoundSource
        {
            get { return GetValue<SoundSource>("SpeechSoundSource"); }
            set { SetValue<SoundSource>("SpeechSoundSource", value); }
        }

        /// <summary>
        /// UpdateControl writes this, and UpdateControlFromConfig clears it when the configured
        /// signals do not allow pulsing; TogglePulsedCommand sends its negation.
        /// </summary>
        public bool IsPulsed
        {
            get { return GetValue<bool>("IsPulsed"); }
            set { SetValue<bool>("IsPulsed", value); }
        }

        public bool IsPulsedSelectable
        {
            get { return GetValue<bool>("IsPulsedSelectable"); }
            set { SetValue<bool>("IsPulsedSelectable", value); }
        }

        public bool IsStimLock
        {
            get { return GetValue<bool>("IsStimLock"); }
            set { SetValue<bool>("IsStimLock", value); }
        }

        public bool IsStimLockSelectable
        {
            get { return GetValue<bool>("IsStimLockSelectable"); }
            set { SetValue<bool>("IsStimLockSelectable", value); }
        }

        public bool IsTracking
        {
            get { return GetValue<bool>("IsTracking"); }
            set { SetValue<bool>("IsTracking", value); }
        }

        /// <summary>
        /// IsDbStep1 and IsDbStep5 are always opposite. UpdateControl sets IsDbStep1 when LevelStep
        /// equals 10 and IsDbStep5 for any other value.
        /// </summary>
        public bool IsDbStep1
        {
            get { return GetValue<bool>("IsDbStep1"); }
            set { SetValue<bool>("IsDbStep1", value); }
        }

        public bool IsDbStep5
        {
            get { return GetValue<bool>("IsDbStep5"); }
            set { SetValue<bool>("IsDbStep5", value); }
        }

        /// <summary>
        /// Written both from the runtime state in UpdateControlFromConfig and directly by
        /// OpenOrCloseMalDialogCommandExecute.
        /// </summary>
        public bool IsMalDialogOpen
        {
            get { return GetValue<bool>("IsMalDialogOpen"); }
            set { SetValue<bool>("IsMalDialogOpen", value); }
        }

        /// <summary>
        /// Changed only by the opened and closed notifications; OpenTestSelectorCommand itself does
        /// not touch it.
        /// </summary>
        public bool IsTestSelectorOpen
        {
            get { return GetValue<bool>("IsTestSelectorOpen"); }
            set { SetValue<bool>("IsTestSelectorOpen", value); }
        }

        /// <summary>
        /// UpdateControl reads this from InterCom.TalkForwardOn; the talk-forward command sends its
        /// negation.
        /// </summary>
        public bool IsTalkForwardDialogOpen
        {
            get { return GetValue<bool>("IsTalkForwardDialogOpen"); }
            set { SetValue<bool>("IsTalkForwardDialogOpen", value); }
        }

        /// <summary>
        /// The three hyperlink texts are rebuilt at the end of each UpdateControl from the
        /// properties set earlier in that call.
        /// </summary>
        public string StimulusSelectionHyperlinkText
        {
            get { return GetValue<String>("StimulusSelectionHyperlinkText"); }
            set { SetValue<String>("StimulusSelectionHyperlinkText", value); }
        }

        public string MaskingTypeHyperlinkText
        {
            get { return GetValue<String>("MaskingTypeHyperlinkText"); }
            set { SetValue<String>("MaskingTypeHyperlinkText", value); }
        }

        public string MaskingOptionsHyperlinkText
        {
            get { return GetValue<String>("MaskingOptionsHyperlinkText"); }
            set { SetValue<String>("MaskingOptionsHyperlinkText", value); }
        }

        /// <summary>
        /// Rebuilt on every UpdateControl as the AUD and Threshold resource strings joined by " -
        /// ", followed by THR in parentheses.
        /// </summary>
        public string MiThresholdHeader
        {
            get { return GetValue<String>("MiThresholdHeader"); }
            set { SetValue<String>("MiThresholdHeader", value); }
        }

        private void SetGuiConfiguration()
        {
            /*
             * The settings below control the layout of the "main area" in control panel.
             * They are set to false if the option is configured for use of one block in the contextmenu.
             */

            /* There is no setting for stimulus routing in master control 
             * This setting is turned off, so we still have binarual stimulus
             */
            IsStimulusRoutingSingleButton = false;

            // Curve selection is likewise always laid out as separate buttons.
            IsCurveSelectionSingleButton = false;

            /* If stimulusSignal is not given on one line */
            IsStimulusSignalSingleButton = false;

            /*
             * Visibility tag on blocks shall be dependent on GuiView TAG
             */
            VmIsToneAndStimulusSignalIsMultipleButtons = IsTone && !IsStimulusSignalSingleButton;
            // These two flags are mutually exclusive: both require !IsStimulusSignalSingleButton
            // and they differ only on IsTone. In tone mode the first is true, and in speech mode
            // the second is.
            VmIsSpeechAndStimulusSignalIsMultipleButtons = !IsTone && !IsStimulusSignalSingleButton;

            /* 
             * The settings below control the presence of buttons in various contextmenus.
             */
            _isBinauralStimulusAllowedByConfig = true;

            // The panel flag starts from the config permission.
            // UpdateStimulusRoutingSelectability(true) later overwrites it with the calculator's
            // verdict.
            IsBinauralStimulusSelectableInPanel = _isBinauralStimulusAllowedByConfig;
            // With every transducer permission set to true, the config filters in
            // GetAvailableStimulusTransducers and GetAvailableMaskingTransducersFromConfig drop
            // nothing; only the group lists and the calculators narrow the choice.
            _isInsertStimulusAllowedByConfig = true;
            _isPhoneStimulusAllowedByConfig = true;
            _isBoneStimulusAllowedByConfig = true;
            _isUnaidedSfStimulusAllowedByConfig = true;
            _isAided1SfStimulusAllowedByConfig = true;
            _isAided2SfStimulusAllowedByConfig = true;

            _isInsertMaskingAllowedByConfig = true;
            _isPhoneMaskingAllowedByConfig = true;
            _isBoneMaskingAllowedByConfig = true;
            _isSfMaskingAllowedByConfig = true;

            // Only for the group tone
            IsToneSignalAllowedByConfig = IsTone;
            IsWarbleAllowedByConfig = IsTone;
            IsFreshNoiseAllowedByConfig = IsTone;

            // In tone mode all three signals are allowed, so this is true; in speech mode all are
            // false, and so is this.
            AreToneAndWarbleAndFreshNoiseAllowedByConfig = IsToneSignalAllowedByConfig && IsWarbleAllowedByConfig && IsFreshNoiseAllowedByConfig;

            // Only for the group tone
            IsMclAllowedByConfig = IsTone;
            IsUclAllowedByConfig = IsTone;
            IsThresholdAllowedByConfig = IsTone;

            // With these assignments, both "but not" flags come out false in either mode: in tone
            // mode Mcl and Ucl are both true, and in speech mode both are false.
            IsMclAllowedByConfigButNotUcl = IsMclAllowedByConfig && !IsUclAllowedByConfig;
            IsUclAllowedByConfigButNotMcl = IsUclAllowedByConfig && !IsMclAllowedByConfig;

            // Only for the group speech
            IsMicStimulusAllowedByConfig = !IsTone;
            // Speech sources are disabled in tone mode, so GetAvailableSpeechStimulusSignals would
            // return an empty list there.
            _isSourceAStimulusAllowedByConfig = !IsTone;
            _isSourceBStimulusAllowedByConfig = !IsTone;

            // Only for the group speech
            IsSdtAllowedByConfig = !IsTone;
            IsSrtAllowedByConfig = !IsTone;
            IsMclSpeechAllowedByConfig = !IsTone;
            IsUclSpeechAllowedByConfig = !IsTone;
            IsWrsAllowedByConfig = !IsTone;
            // In speech mode all five base flags are true, so both "or" flags are true and all
            // four "but not" flags false; in tone mode everything here is false. The derived flags
            // are computed only in this method, so they must be recomputed alongside any change to
            // a base flag.
            IsMclOrUclSpeechAllowedByConfig = IsMclSpeechAllowedByConfig || IsUclSpeechAllowedByConfig;
            IsMclSpeechAllowedByConfigButNotUcl = IsMclSpeechAllowedByConfig && !IsUclSpeechAllowedByConfig;
            IsUclSpeechAllowedByConfigButNotMcl = !IsMclSpeechAllowedByConfig && IsUclSpeechAllowedByConfig;
            IsWrsOrSrtAllowedByConfig = IsWrsAllowedByConfig || IsSrtAllowedByConfig;
            IsWrsAllowedByConfigButNotSrt = IsWrsAllowedByConfig && !IsSrtAllowedByConfig;
            IsSrtAllowedByConfigButNotWrs = !IsWrsAllowedByConfig && IsSrtAllowedByConfig;
        }

        public bool IsStimulusRoutingSingleButton
        {
            get { return GetValue<bool>("IsStimulusRoutingSingleButton"); }
            private set { SetValue<bool>("IsStimulusRoutingSingleButton", value); }
        }

        public bool IsCurveSelectionSingleButton
        {
            get { return GetValue<bool>("IsCurveSelectionSingleButton"); }
            private set { SetValue<bool>("IsCurveSelectionSingleButton", value); }
        }

        public bool IsStimulusSignalSingleButton
        {
            get { return GetValue<bool>("IsStimulusSignalSingleButton"); }
            private set { SetValue<bool>("IsStimulusSignalSingleButton", value); }
        }

        public bool VmIsToneAndStimulusSignalIsMultipleButtons
        {
            get { return GetValue<bool>("VmIsToneAndStimulusSignalIsMultipleButtons"); }
            private set { SetValue<bool>("VmIsToneAndStimulusSignalIsMultipleButtons", value); }
        }

        public bool VmIsSpeechAndStimulusSignalIsMultipleButtons
        {
            get { return GetValue<bool>("VmIsSpeechAndStimulusSignalIsMultipleButtons"); }
            private set { SetValue<bool>("VmIsSpeechAndStimulusSignalIsMultipleButtons", value); }
        }

        public bool IsToneSignalAllowedByConfig
        {
            get { return GetValue<bool>("IsToneSignalAllowedByConfig"); }
            private set { SetValue<bool>("IsToneSignalAllowedByConfig", value); }
        }

        public bool IsWarbleAllowedByConfig
        {
            get { return GetValue<bool>("IsWarbleAllowedByConfig"); }
            private set { SetValue<bool>("IsWarbleAllowedByConfig", value); }
        }

        public bool IsFreshNoiseAllowedByConfig
        {
            get { return GetValue<bool>("IsFreshNoiseAllowedByConfig"); }
            private set { SetValue<bool>("IsFreshNoiseAllowedByConfig", value); }
        }

        public bool AreToneAndWarbleAndFreshNoiseAllowedByConfig
        {
            get { return GetValue<bool>("AreToneAndWarbleAndFreshNoiseAllowedByConfig"); }
            private set { SetValue<bool>("AreToneAndWarbleAndFreshNoiseAllowedByConfig", value); }
        }

        public bool IsMclAllowedByConfig
        {
            get { return GetValue<bool>("IsMclAllowedByConfig"); }
            private set { SetValue<bool>("IsMclAllowedByConfig", value); }
        }

        public bool IsUclAllowedByConfig
        {
            get { return GetValue<bool>("IsUclAllowedByConfig"); }
            private set { SetValue<bool>("IsUclAllowedByConfig", value); }
        }

        public bool IsMclAllowedByConfigButNotUcl
        {
            get { return GetValue<bool>("IsMclAllowedByConfigButNotUcl"); }
            private set { SetValue<bool>("IsMclAllowedByConfigButNotUcl", value); }
        }

        public bool IsUclAllowedByConfigButNotMcl
        {
            get { return GetValue<bool>("IsUclAllowedByConfigButNotMcl"); }
            private set { SetValue<bool>("IsUclAllowedByConfigButNotMcl", value); }
        }

        public bool IsThresholdAllowedByConfig
        {
            get { return GetValue<bool>("IsThresholdAllowedByConfig"); }
            private set { SetValue<bool>("IsThresholdAllowedByConfig", value); }
        }

        public bool IsMicStimulusAllowedByConfig
        {
            get { return GetValue<bool>("IsMicStimulusAllowedByConfig"); }
            private set { SetValue<bool>("IsMicStimulusAllowedByConfig", value); }
        }

        public bool IsSdtAllowedByConfig
        {
            get { return GetValue<bool>("IsSdtAllowedByConfig"); }
            private set { SetValue<bool>("IsSdtAllowedByConfig", value); }
        }

        public bool IsSrtAllowedByConfig
        {
            get { return GetValue<bool>("IsSrtAllowedByConfig"); }
            private set { SetValue<bool>("IsSrtAllowedByConfig", value); }
        }

        public bool IsMclSpeechAllowedByConfig
        {
            get { return GetValue<bool>("IsMclSpeechAllowedByConfig"); }
            private set { SetValue<bool>("IsMclSpeechAllowedByConfig", value); }
        }

        public bool IsUclSpeechAllowedByConfig
        {
            get { return GetValue<bool>("IsUclSpeechAllowedByConfig"); }
            private set { SetValue<bool>("IsUclSpeechAllowedByConfig", value); }
        }

        public bool IsWrsAllowedByConfig
        {
            get { return GetValue<bool>("IsWrsAllowedByConfig"); }
            private set { SetValue<bool>("IsWrsAllowedByConfig", value); }
        }

        public bool IsMclOrUclSpeechAllowedByConfig
        {
            get { return GetValue<bool>("IsMclOrUclSpeechAllowedByConfig"); }
            private set { SetValue<bool>("IsMclOrUclSpeechAllowedByConfig", value); }
        }

        public bool IsMclSpeechAllowedByConfigButNotUcl
        {
            get { return GetValue<bool>("IsMclSpeechAllowedByConfigButNotUcl"); }
            private set { SetValue<bool>("IsMclSpeechAllowedByConfigButNotUcl", value); }
        }

        public bool IsUclSpeechAllowedByConfigButNotMcl
        {
            get { return GetValue<bool>("IsUclSpeechAllowedByConfigButNotMcl"); }
            private set { SetValue<bool>("IsUclSpeechAllowedByConfigButNotMcl", value); }
        }

        public bool IsWrsOrSrtAllowedByConfig
        {
            get { return GetValue<bool>("IsWrsOrSrtAllowedByConfig"); }
            private set { SetValue<bool>("IsWrsOrSrtAllowedByConfig", value); }
        }

        public bool IsWrsAllowedByConfigButNotSrt
        {
            get { return GetValue<bool>("IsWrsAllowedByConfigButNotSrt"); }
            private set { SetValue<bool>("IsWrsAllowedByConfigButNotSrt", value); }
        }

        public bool IsSrtAllowedByConfigButNotWrs
        {
            get { return GetValue<bool>("IsSrtAllowedByConfigButNotWrs"); }
            private set { SetValue<bool>("IsSrtAllowedByConfigButNotWrs", value); }
        }

        /// <summary>
        /// UpdateControlFromConfig copies this from PluginConfiguration in both tone and speech
        /// mode.
        /// </summary>
        public bool LookPatientInTheEye
        {
            get { return GetValue<bool>("LookPatientInTheEye"); }
            private set { SetValue<bool>("LookPatientInTheEye", value); }
        }

        /// <summary>
        /// Each assignment reruns UpdateAllowXyzToBeShown with the current StimulusTransducer. When
        /// phone and insert are set in turn, the first rerun sees one new and one old value, and
        /// the second rerun settles both flags.
        /// </summary>
        public bool IsInsertSelectable
        {
            get { return GetValue<bool>("IsInsertSelectable"); }
            set
            {
                SetValue<bool>("IsInsertSelectable", value);
                UpdateAllowXyzToBeShown(StimulusTransducer);
            }
        }

        public bool IsPhoneSelectable
        {
            get { return GetValue<bool>("IsPhoneSelectable"); }
            set
            {
                SetValue<bool>("IsPhoneSelectable", value);
                UpdateAllowXyzToBeShown(StimulusTransducer);
            }
        }

        /// <summary>
        /// The bone and sound-field selectability setters have no side effects, so
        /// SetNumberOfStimulusButtons must run after them to refresh the count.
        /// </summary>
        public bool IsBoneSelectable
        {
            get { return GetValue<bool>("IsBoneSelectable"); }
            set { SetValue<bool>("IsBoneSelectable", value); }
        }

        public bool IsSoundFieldSelectable
        {
            get { return GetValue<bool>("IsSoundFieldSelectable"); }
            set { SetValue<bool>("IsSoundFieldSelectable", value); }
        }

        public bool IsSoundFieldAided1Selectable
        {
            get { return GetValue<bool>("IsSoundFieldAided1Selectable"); }
            set { SetValue<bool>("IsSoundFieldAided1Selectable", value); }
        }

        public bool IsSoundFieldAided2Selectable
        {
            get { return GetValue<bool>("IsSoundFieldAided2Selectable"); }
            set { SetValue<bool>("IsSoundFieldAided2Selectable", value); }
        }

        public int NumberOfStimulusTransducerButtonsToShow
        {
            get { return GetValue<int>("NumberOfStimulusTransducerButtonsToShow"); }
            set { SetValue<int>("NumberOfStimulusTransducerButtonsToShow", value); }
        }

        /// <summary>
        /// Counts button slots, with phone and insert sharing one slot. For example, phone and
        /// insert both selectable, bone not and sound field selectable gives 1 + 0 + 1 = 2. The
        /// aided sound-field flags are not counted separately.
        /// </summary>
        private void SetNumberOfStimulusButtons()
        {
            int value = 0;

            if (IsPhoneSelectable || IsInsertSelectable)
            {
                value++;
            }

            if (IsBoneSelectable)
            {
                value++;
            }

            if (IsSoundFieldSelectable)
            {
                value++;
            }

            NumberOfStimulusTransducerButtonsToShow = value;
        }

        /// <summary>
        /// The masking selectability flags are set together by UpdateMaskingTransducerSelectability
        /// and have no side effects.
        /// </summary>
        public bool IsInsertMaskingSelectable
        {
            get { return GetValue<bool>("IsInsertMaskingSelectable"); }
            set { SetValue<bool>("IsInsertMaskingSelectable", value); }
        }

        public bool IsPhoneMaskingSelectable
        {
            get { return GetValue<bool>("IsPhoneMaskingSelectable"); }
            set { SetValue<bool>("IsPhoneMaskingSelectable", value); }
        }

        public bool IsSoundFieldMaskingSelectable
        {
            get { return GetValue<bool>("IsSoundFieldMaskingSelectable"); }
            set { SetValue<bool>("IsSoundFieldMaskingSelectable", value); }
        }

        public bool IsBoneMaskingSelectable
        {
            get { return GetValue<bool>("IsBoneMaskingSelectable"); }
            set { SetValue<bool>("IsBoneMaskingSelectable", value); }
        }

        /// <summary>
        /// The context-menu flag is refreshed on every routing recompute; the panel flag only
        /// changes when updatePanel is true or in SetGuiConfiguration.
        /// </summary>
        public bool IsBinauralStimulusSelectableInContextMenu
        {
            get { return GetValue<bool>("IsBinauralStimulusSelectableInContextMenu"); }
            set { SetValue<bool>("IsBinauralStimulusSelectableInContextMenu", value); }
        }

        public bool IsBinauralStimulusSelectableInPanel
        {
            get { return GetValue<bool>("IsBinauralStimulusSelectableInPanel"); }
            set { SetValue<bool>("IsBinauralStimulusSelectableInPanel", value); }
        }

        /// <summary>
        /// UpdateMaskingRoutingSelectability keeps these true for the currently active masking
        /// side, whatever the calculator says.
        /// </summary>
        public bool IsContraMaskingSelectable
        {
            get { return GetValue<bool>("IsContraMaskingSelectable"); }
            set { SetValue<bool>("IsContraMaskingSelectable", value); }
        }

        public bool IsIpsiMaskingSelectable
        {
            get { return GetValue<bool>("IsIpsiMaskingSelectable"); }
            set { SetValue<bool>("IsIpsiMaskingSelectable", value); }
        }

        public bool IsWhiteNoiseSelectable
        {
            get { return GetValue<bool>("IsWhiteNoiseSelectable"); }
            set { SetValue<bool>("IsWhiteNoiseSelectable", value); }
        }

        /// <summary>
        /// The source A, source B and microphone selectability flags are recomputed only in speech
        /// mode.
        /// </summary>
        public bool IsSourceAStimulusSelectableInPanel
        {
            get { return GetValue<bool>("IsSourceAStimulusSelectableInPanel"); }
            set { SetValue<bool>("IsSourceAStimulusSelectableInPanel", value); }
        }

        public bool IsSourceBStimulusSelectableInPanel
        {
            get { return GetValue<bool>("IsSourceBStimulusSelectableInPanel"); }
            set { SetValue<bool>("IsSourceBStimulusSelectableInPanel", value); }
        }

        public bool IsSourceAMaskingSelectable
        {
            get { return GetValue<bool>("IsSourceAMaskingSelectable"); }
            set { SetValue<bool>("IsSourceAMaskingSelectable", value); }
        }

        public bool IsSourceBMaskingSelectable
        {
            get { return GetValue<bool>("IsSourceBMaskingSelectable"); }
            set { SetValue<bool>("IsSourceBMaskingSelectable", value); }
        }

        public bool IsMicMaskingSelectable
        {
            get { return GetValue<bool>("IsMicMaskingSelectable"); }
            set { SetValue<bool>("IsMicMaskingSelectable", value); }
        }

        /// <summary>
        /// Acts only on the tag "RefreshFullContentTag"; any other tag reaches the default branch
        /// and is ignored. A full refresh computes stimulus transducers first, then routing,
        /// masking transducer, masking routing, masking signal and stim lock, plus stimulus signals
        /// in speech mode. Routing is recomputed without updatePanel, so the panel's binaural flag
        /// keeps its value.
        /// </summary>
        internal void UpdateSelectability(string stringTag)
        {
            switch (stringTag)
            {
                default:
                    if (stringTag == "RefreshFullContentTag")
                    {
                        // Masking routing selectability reads _measurementSettings through
                        // GetRouting, so a full refresh expects UpdateControl to have run at least
                        // once.
                        UpdateStimulusTransducerSelectability();
                        UpdateStimulusRoutingSelectability();
                        UpdateMaskingTransducerSelectability();
                        UpdateMaskingRoutingSelectability();
                        UpdateMaskingSignalSelectability();
                        UpdateStimLockSelectability();
                        if (!IsTone)
                        {
                            UpdateStimulusSignalSelectability();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds a calculator from the current stimulus transducer, the button flags and the
        /// unfiltered list of six transducers, then asks it about each base transducer. All three
        /// sound-field flags take the single Speaker verdict, so aided and unaided speaker buttons
        /// are enabled together. The count is refreshed last because it reads the flags just set.
        /// </summary>
        private void UpdateStimulusTransducerSelectability()
        {
            var update = new StimulusTransducerCalculator(_config, StimulusTransducer, AllowPhoneButtonToBeShown && IsPhoneSelectable, ShowSpeakerButton, ShowSpeakerButtonAided1, GetAvailableStimulusTransducers());

            IsBoneSelectable = update.Verify(TransducerSelection.Bone);
            // Phone is set before insert, so the second UpdateAllowXyzToBeShown call, from
            // IsInsertSelectable's setter, sees both final values.
            IsPhoneSelectable = update.Verify(TransducerSelection.Phone);
            IsInsertSelectable = update.Verify(TransducerSelection.Insert);
            var stimulusTransducerSelectable = update.Verify(TransducerSelection.Speaker);
            IsSoundFieldSelectable = stimulusTransducerSelectable;
            IsSoundFieldAided1Selectable = stimulusTransducerSelectable;
            IsSoundFieldAided2Selectable = stimulusTransducerSelectable;

            SetNumberOfStimulusButtons();
        }

        /// <summary>
        /// Intersects the pressed group's transducer list with the config permissions. The result
        /// follows the fixed order insert, phone, bone, speaker, aided 1, aided 2 rather than the
        /// group's order: for example, a group list of Speaker then Bone yields Bone then Speaker.
        /// Only the toggle command uses this overload, so toggling stays within the pressed group.
        /// </summary>
        private List<TransducerSelectionWithAided> GetAvailableStimulusTransducers(TransducerGroup transducerGroup)
        {
            var controlList = transducerGroup.GetTransducerListFrom();
            var updatedList = new List<TransducerSelectionWithAided>();

            if (_isInsertStimulusAllowedByConfig)
            {
                PossiblyAdd(TransducerSelectionWithAided.Insert, controlList, updatedList);
            }

            if (_isPhoneStimulusAllowedByConfig)
            {
                PossiblyAdd(TransducerSelectionWithAided.Phone, controlList, updatedList);
            }

            if (_isBoneStimulusAllowedByConfig)
            {
                PossiblyAdd(TransducerSelectionWithAided.Bone, controlList, updatedList);
            }

            if (_isUnaidedSfStimulusAllowedByConfig)
            {
                PossiblyAdd(TransducerSelectionWithAided.Speaker, controlList, updatedList);
            }

            if (_isAided1SfStimulusAllowedByConfig)
            {
                PossiblyAdd(TransducerSelectionWithAided.SpeakerAided1, controlList, updatedList);
            }

            if (_isAided2SfStimulusAllowedByConfig)
            {
                PossiblyAdd(TransducerSelectionWithAided.SpeakerAided2, controlList, updatedList);
            }

            return updatedList;
        }

        /// <summary>
        /// Each call adds the value at most once, so a duplicate entry in controlList does not
        /// produce a duplicate in the result.
        /// </summary>
        private static void PossiblyAdd(TransducerSelectionWithAided value, List<TransducerSelectionWithAided> controlList, List<TransducerSelectionWithAided> updatedList)
        {
            if (controlList.Contains(value))
            {
                updatedList.Add(value);
            }
        }

        /// <summary>
        /// The unfiltered list of all six transducers. Selectability checks and the lookup of the
        /// transducer found in the settings use it.
        /// </summary>
        private List<TransducerSelectionWithAided> GetAvailableStimulusTransducers()
        {
            return new List<TransducerSelectionWithAided>
            {
                TransducerSelectionWithAided.Insert,
                TransducerSelectionWithAided.Phone,
                TransducerSelectionWithAided.Bone,
                TransducerSelectionWithAided.Speaker,
                TransducerSelectionWithAided.SpeakerAided1,
                TransducerSelectionWithAided.SpeakerAided2
            };
        }

        /// <summary>
        /// Validates each masking transducer on the masking channel against the unfiltered
        /// four-item list and the last measurement settings.
        /// </summary>
        private void UpdateMaskingTransducerSelectability()
        {
            var channel = GetMaskingChannel();
            var update = new MaskingTransducerCalculator(IsTone, _config, _measurementSettings, GetAvailableMaskingTransducers(), channel);

            IsPhoneMaskingSelectable = update.Verify(TransducerSelection.Phone);
            IsInsertMaskingSelectable = update.Verify(TransducerSelection.Insert);
            IsSoundFieldMaskingSelectable = update.Verify(TransducerSelection.Speaker);
            IsBoneMaskingSelectable = update.Verify(TransducerSelection.Bone);
        }

        /// <summary>
        /// The config-filtered masking list, in the order Bone, Phone, Insert, Speaker. The toggle
        /// command's calculator receives it.
        /// </summary>
        private List<TransducerSelection> GetAvailableMaskingTransducersFromConfig()
        {
            var list = new List<TransducerSelection>();

            if (_isBoneMaskingAllowedByConfig)
            {
                list.Add(TransducerSelection.Bone);
            }

            if (_isPhoneMaskingAllowedByConfig)
            {
                list.Add(TransducerSelection.Phone);
            }

            if (_isInsertMaskingAllowedByConfig)
            {
                list.Add(TransducerSelection.Insert);
            }

            if (_isSfMaskingAllowedByConfig)
            {
                list.Add(TransducerSelection.Speaker);
            }

            return list;
        }

        /// <summary>
        /// The same four masking transducers without config filtering, used only for selectability.
        /// </summary>
        private List<TransducerSelection> GetAvailableMaskingTransducers()
        {
            return new List<TransducerSelection>
                {
                    TransducerSelection.Bone,
                    TransducerSelection.Phone,
                    TransducerSelection.Insert,
                    TransducerSelection.Speaker
                };
        }

        /// <summary>
        /// The default argument always puts Both in the routing list, so the calculator alone
        /// decides whether binaural stimulus is valid. The context-menu flag is always refreshed;
        /// the panel flag follows only when updatePanel is true, as UpdateControl requests.
        /// </summary>
        private void UpdateStimulusRoutingSelectability(bool updatePanel = false)
        {
            var stimChannel = GetStimulusChannel();
            var maskChannel = GetMaskingChannel();
            var update = new RoutingCalculator(GetAvailableStimulusRoutings(), _config, _measurementSettings, IsTone, stimChannel, maskChannel);

            IsBinauralStimulusSelectableInContextMenu = update.VerifyStimulus(RoutingSelection.Both);

            if (updatePanel) IsBinauralStimulusSelectableInPanel = IsBinauralStimulusSelectableInContextMenu;
        }

        /// <summary>
        /// For each masking side, GetRouting turns contra or ipsi into a concrete ear routing for
        /// the current measurement side, and the calculator validates it. The OR with
        /// IsContraMasking and IsIpsiMasking keeps the active side's button selectable even when
        /// the calculator rejects it.
        /// </summary>
        private void UpdateMaskingRoutingSelectability()
        {
            var stimChannel = GetStimulusChannel();
            var maskChannel = GetMaskingChannel();
            var update = new RoutingCalculator(GetAvailableStimulusRoutings(), _config, _measurementSettings, IsTone, stimChannel, maskChannel);

            var maskingLeftRouting = GetRouting(IpsiContraBinaural.ContraLateral);
            var contra = update.VerifyMasking(maskingLeftRouting);
            IsContraMaskingSelectable = IsContraMasking || contra;

            // Ipsilateral is passed to GetRouting with isRight true and contralateral with false,
            // so the resulting ear depends on the side held in _measurementSettings.
            var maskingRightRouting = GetRouting(IpsiContraBinaural.Ipsilateral);
            var ipsi = update.VerifyMasking(maskingRightRouting);
            IsIpsiMaskingSelectable = IsIpsiMasking || ipsi;
        }

        /// <summary>
        /// The signal list is empty because only validation is needed here. White noise is checked
        /// in both modes; source A, source B and microphone masking are checked only for speech, so
        /// in tone mode those three flags keep their earlier values.
        /// </summary>
        private void UpdateMaskingSignalSelectability()
        {
            var stimChannel = GetStimulusChannel();
            var maskChannel = GetMaskingChannel();
            var update = new SignalCalculator(IsTone, _config, _measurementSettings, AudService.Instance.Audiometer, new List<Signal>(), stimChannel, maskChannel);

            IsWhiteNoiseSelectable = update.ValidateAsMasking(Signal.WhiteNoise);

            if (!IsTone)
            {
                IsSourceAMaskingSelectable = update.ValidateAsMasking(Signal.SourceA);
                IsSourceBMaskingSelectable = update.ValidateAsMasking(Signal.SourceB);
                IsMicMaskingSelectable = update.ValidateAsMasking(Signal.Microphone);
            }
        }

        /// <summary>
        /// Uses the same calculator setup as for masking signals and asks only whether stim lock is
        /// valid in the current settings.
        /// </summary>
        private void UpdateStimLockSelectability()
        {
            var stimChannel = GetStimulusChannel();
            var maskChannel = GetMaskingChannel();
            var update = new SignalCalculator(IsTone, _config, _measurementSettings, AudService.Instance.Audiometer, new List<Signal>(), stimChannel, maskChannel);

            IsStimLockSelectable = update.ValidateStimLock();
        }

        /// <summary>
        /// A source is offered in the panel only when the config allows it and the calculator
        /// accepts it. In tone mode the config flags are false, so &amp;&amp; short-circuits and
        /// both flags become false without asking the calculator.
        /// </summary>
        private void UpdateStimulusSignalSelectability()
        {
            var stimChannel = GetStimulusChannel();
            var maskChannel = GetMaskingChannel();
            var update = new SignalCalculator(IsTone, _config, _measurementSettings, AudService.Instance.Audiometer, new List<Signal>(), stimChannel, maskChannel);
            IsSourceAStimulusSelectableInPanel = _isSourceAStimulusAllowedByConfig && update.ValidateAsStimulus(Signal.SourceA);
            IsSourceBStimulusSelectableInPanel = _isSourceBStimulusAllowedByConfig && update.ValidateAsStimulus(Signal.SourceB);
        }

        public DelegateCommand VmConnectCommand
        {
            get { return GetValue<DelegateCommand>("VmConnectCommand"); }
            private set { SetValue<DelegateCommand>("VmConnectCommand", value); }
        }

        /// <summary>
        /// Forwards the click with a null EventArgs; the connection state returns through
        /// TheConnectionState.
        /// </summary>
        private void VmConnectCommandExecute()
        {
            _eventRaiser.ConnectButtonClick(this, null);
        }

        public DelegateCommand CancelConnectCommand
        {
            get { return GetValue<DelegateCommand>("CancelConnectCommand"); }
            private set { SetValue<DelegateCommand>("CancelConnectCommand", value); }
        }

        private void CancelConnectCommandExecute()
        {
            _eventRaiser.CancelButtonClick(this, null);
        }

        public DelegateCommand<RoutingSelection> SetRoutingCommand
        {
            get { return GetValue<DelegateCommand<RoutingSelection>>("SetRoutingCommand"); }
            private set { SetValue<DelegateCommand<RoutingSelection>>("SetRoutingCommand", value); }
        }

        /// <summary>
        /// Stimulus routing goes to the stimulus channel. Masking routing uses the same command ID
        /// but targets the masking channel.
        /// </summary>
        private void SetRoutingCommandExecute(RoutingSelection routing)
        {
            var stimChannel = GetStimulusChannel();
            FireCommand(CPCommandID.RoutingStimulator, routing, stimChannel);
        }

        /// <summary>
        /// Toggle between L, R and B only.
        /// </summary>
        public DelegateCommand ToggleEarCommand
        {
            get { return GetValue<DelegateCommand>("ToggleEarCommand"); }
            private set { SetValue<DelegateCommand>("ToggleEarCommand", value); }
        }

        /// <summary>
        /// Passes false, so Both is in the cycle only when _isBinauralStimulusAllowedByConfig is
        /// set. The calculator picks the routing after TheRouting, which then goes through the same
        /// path as a direct selection.
        /// </summary>
        private void ToggleEarCommandExecute()
        {
            var stimChannel = GetStimulusChannel();
            var maskChannel = GetMaskingChannel();
            var update = new RoutingCalculator(GetAvailableStimulusRoutings(false), _config, _measurementSettings, IsTone, stimChannel, maskChannel);
            var nextRouting = update.GetNextStimulus(TheRouting);
            SetRoutingCommandExecute(nextRouting);
        }

        /// <summary>
        /// Left and Right are always present. Called with false while binaural is disallowed, it
        /// returns Left and Right; with the default argument it returns Left, Right and Both.
        /// </summary>
        private List<RoutingSelection> GetAvailableStimulusRoutings(bool alwaysAllowBinauralStimulus = true)
        {
            var list = new List<RoutingSelection> { RoutingSelection.Left, RoutingSelection.Right };

            if (alwaysAllowBinauralStimulus || _isBinauralStimulusAllowedByConfig)
            {
                list.Add(RoutingSelection.Both);
            }

            return list;
        }

        public DelegateCommand ToggleCurveSelectionToneCommand
        {
            get { return GetValue<DelegateCommand>("ToggleCurveSelectionToneCommand"); }
            private set { SetValue<DelegateCommand>("ToggleCurveSelectionToneCommand", value); }
        }

        /// <summary>
        /// The next tone curve is computed from CurveSelectionTone, which UpdateControl keeps in
        /// sync, and only allowed types are offered, in the order Mcl, Ucl, Threshold.
        /// </summary>
        private void ToggleCurveSelectionToneCommandExecute()
        {
            var nextToneCurveSelection = GetNextCurveSelectionTone(CurveSelectionTone);
            var stimChannel = GetStimulusChannel();
            FireCommand(CPCommandID.SetCurveSelectionTone, nextToneCurveSelection, stimChannel);
        }

        private ToneMeasurementType GetNextCurveSelectionTone(ToneMeasurementType current)
        {
            var calculator = new CurveSelectionCalculator(GetAvailableToneCurveSelections());
            return calculator.GetNextToneCurveSelection(current);
        }

        public DelegateCommand ToggleCurveSelectionSpeechCommand
        {
            get { return GetValue<DelegateCommand>("ToggleCurveSelectionSpeechCommand"); }
            private set { SetValue<DelegateCommand>("ToggleCurveSelectionSpeechCommand", value); }
        }

        /// <summary>
        /// Works like the tone toggle but cycles through the allowed speech types, in the order
        /// Sdt, Srt, Mcl, Ucl, Wrs, starting from CurveSelectionSpeech.
        /// </summary>
        private void ToggleCurveSelectionSpeechCommandExecute()
        {
            var calculator = new CurveSelectionCalculator(GetAvailableSpeechCurveSelections());
            var nextCurveSelection = calculator.GetNextSpeechCurveSelection(CurveSelectionSpeech);
            var stimChannel = GetStimulusChannel();
            FireCommand(CPCommandID.SetCurveSelectionSpeech, nextCurveSelection, stimChannel);
        }

        public DelegateCommand<ToneMeasurementType> SetCurveSelectionToneCommand
        {
            get { return GetValue<DelegateCommand<ToneMeasurementType>>("SelectCurveToneCommand"); }
            private set { SetValue<DelegateCommand<ToneMeasurementType>>("SelectCurveToneCommand", value); }
        }

        /// <summary>
        /// A direct selection sends the given type as is, without checking it against the allowed
        /// list the toggle uses.
        /// </summary>
        private void SetCurveSelectionToneCommandExecute(ToneMeasurementType measType)
        {
            var stimChannel = GetStimulusChannel();
            FireCommand(CPCommandID.SetCurveSelectionTone, measType, stimChannel);
        }

        public DelegateCommand<SpeechMeasurementType> SetCurveSelectionSpeechCommand
        {
            get { return GetValue<DelegateCommand<SpeechMeasurementType>>("SelectCurveSelectionSpeechCommand"); }
            private set { SetValue<DelegateCommand<SpeechMeasurementType>>("SelectCurveSelectionSpeechCommand", value); }
        }

        private void SetCurveSelectionSpeechCommandExecute(SpeechMeasurementType measType)
        {
            var stimChannel = GetStimulusChannel();
            FireCommand(CPCommandID.SetCurveSelectionSpeech, measType, stimChannel);
        }

        public DelegateCommand<SnrMode> SetSnrModeCommand
        {
            get { return GetValue<DelegateCommand<SnrMode>>("SetSnrModeCommand"); }
            private set { SetValue<DelegateCommand<SnrMode>>("SetSnrModeCommand", value); }
        }

        private void SetSnrModeCommandExecute(SnrMode snrMode)
        {
            var stimChannel = GetStimulusChannel();
            FireCommand(CPCommandID.SetSnrMode, snrMode, stimChannel);
        }

        public DelegateCommand<System.Windows.RoutedPropertyChangedEventArgs<Object>> SetSnrCommand
        {
            get { return GetValue<DelegateCommand<System.Windows.RoutedPropertyChangedEventArgs<Object>>>("SetSnrCommand"); }
            private set { SetValue<DelegateCommand<System.Windows.RoutedPropertyChangedEventArgs<Object>>>("SetSnrCommand", value); }
        }

        /// <summary>
        /// Ignored while UpdateControl runs. Otherwise NewValue must be a boxed double, and null is
        /// skipped. Convert.ToInt16 rounds to the nearest integer with ties to even: 12.6 gives 13,
        /// 12.5 gives 12 and 13.5 gives 14. Values outside the Int16 range throw OverflowException.
        /// </summary>
        private void SetSnrCommandExecute(System.Windows.RoutedPropertyChangedEventArgs<Object> ea)
        {
            if (_insideUpdateControl)
            {
                return;
            }

            if (ea.NewValue != null)
            {
                var snr = System.Convert.ToInt16((double)ea.NewValue);
                var stimChannel = GetStimulusChannel();
                FireCommand(CPCommandID.SpeechMeasurementSnr, snr, stimChannel);
            }
        }

        public DelegateCommand<TransducerGroup> ToggleStimulusTransducerCommand
        {
            get { return GetValue<DelegateCommand<TransducerGroup>>("ToggleStimulusTransducerCommand"); }
            private set { SetValue<DelegateCommand<TransducerGroup>>("ToggleStimulusTransducerCommand", value); }
        }

        /// <summary>
        /// Cycles within the pressed group. The calculator gets the current state and the
        /// group-filtered list, GetNext returns a transducer and aided pair, and
        /// SetStimulusTransducerAndAided sends only the parts that differ from now.
        /// </summary>
        private void ToggleStimulusTransducerCommandExecute(TransducerGroup transducerGroup)
        {
            var calc = new StimulusTransducerCalculator(_config,
                                                        StimulusTransducer,
                                                        AllowPhoneButtonToBeShown && IsPhoneSelectable,
                                                        ShowSpeakerButton,
                                                        ShowSpeakerButtonAided1,
                                                        GetAvailableStimulusTransducers(transducerGroup));
            var updatedStimulusTransducerAndAided = calc.GetNext(StimulusTransducer);
            SetStimulusTransducerAndAided(updatedStimulusTransducerAndAided.Item1, updatedStimulusTransducerAndAided.Item2);
        }

        /// <summary>
        /// Aided 1 takes precedence: (true, true) and (true, false) give SpeakerAided, (false,
        /// true) gives SpeakerAided2, and (false, false) gives Unaided.
        /// </summary>
        private static AidedCondition Convert(bool aided1, bool aided2)
        {
            if (aided1)
            {
                return AidedCondition.SpeakerAided;
            }

            if (aided2)
            {
                return AidedCondition.SpeakerAided2;
            }

            return AidedCondition.Unaided;
        }

        public DelegateCommand<TransducerSelectionWithAided> SetStimulusTransducerCommand
        {
            get { return GetValue<DelegateCommand<TransducerSelectionWithAided>>("SetStimulusTransducerCommand"); }
            private set { SetValue<DelegateCommand<TransducerSelectionWithAided>>("SetStimulusTransducerCommand", value); }
        }

        /// <summary>
        /// ConvertToTuple splits the combined choice into transducer and aided condition, which
        /// then take the same path as the toggle.
        /// </summary>
        private void SetStimulusTransducerCommandExecute(TransducerSelectionWithAided transducerAndAided)
        {
            var updatedStimulusTransducerAndAided = transducerAndAided.ConvertToTuple();
            SetStimulusTransducerAndAided(updatedStimulusTransducerAndAided.Item1, updatedStimulusTransducerAndAided.Item2);
        }

        /// <summary>
        /// Compares each half with the current state and sends at most two commands on the stimulus
        /// channel, transducer first, then aided condition. When the transducer equals
        /// StimulusTransducer.Convert() and only the aided part changes, only AidedCondition is
        /// sent; choosing the current value sends nothing. The old aided state comes from the flags
        /// the last UpdateControl set.
        /// </summary>
        private void SetStimulusTransducerAndAided(TransducerSelection transducer, AidedCondition aided)
        {
            var stimChannel = GetStimulusChannel();

            // Det er mao ikke nok at ændre transducer. Man skal også sørge de lande på den valgte.
            // Man skal altså ændre dem begge.
            var oldTransducer = StimulusTransducer.Convert();
            if (transducer != oldTransducer)
            {
                FireCommand(CPCommandID.Transducer, transducer, stimChannel);
            }

            var oldAided = Convert(_isAided1, _isAided2);
            if (aided != oldAided)
            {
                FireCommand(CPCommandID.AidedCondition, aided, stimChannel);
            }
        }

        public DelegateCommand ToggleMaskingTransducerCommand
        {
            get { return GetValue<DelegateCommand>("ToggleMaskingTransducerCommand"); }
            private set { SetValue<DelegateCommand>("ToggleMaskingTransducerCommand", value); }
        }

        /// <summary>
        /// Uses the config-filtered list. If the calculator returns the current transducer, no
        /// command is sent and IsMaskingOn is announced again, so bound controls re-read the
        /// unchanged state.
        /// </summary>
        private void ToggleMaskingTransducerCommandExecute()
        {
            var channel = GetMaskingChannel();
            var calc = new MaskingTransducerCalculator(IsTone, _config, _measurementSettings, GetAvailableMaskingTransducersFromConfig(), channel);
            var nextTransducer = calc.GetNext(MaskingTransducer);
            if (nextTransducer != MaskingTransducer)
            {
                FireCommand(CPCommandID.Transducer, nextTransducer, channel);
            }
            else
            {
                RaisePropertyChanged("IsMaskingOn");
            }
        }

        public DelegateCommand<TransducerSelection> SetMaskingTransducerCommand
        {
            get { return GetValue<DelegateCommand<TransducerSelection>>("SetMaskingTransducerCommand"); }
            private set { SetValue<DelegateCommand<TransducerSelection>>("SetMaskingTransducerCommand", value); }
        }

        private void SetMaskingTransducerCommandExecute(TransducerSelection transducer)
        {
            var channel = GetMaskingChannel();
            FireCommand(CPCommandID.Transducer, transducer, channel);
        }

        public DelegateCommand ToggleMaskingCommand
        {
            get { return GetValue<DelegateCommand>("ToggleMaskingCommand"); }
            private set { SetValue<DelegateCommand>("ToggleMaskingCommand", value); }
        }

        /// <summary>
        /// Predicts the outcome before sending. It builds continuous settings with masking toggled
        /// on the masking channel and validates them against the current settings, quitting
        /// silently on any transducer error. If the validated full settings would not reach the
        /// requested masking state, IsMaskingOn is announced again so the toggle falls back;
        /// otherwise the Masking command goes out. It expects _measurementSettings from
        /// UpdateControl.
        /// </summary>
        private void ToggleMaskingCommandExecute()
        {
            var channel = GetMaskingChannel();
            var toTurnOnMasking = !IsMaskingOn;
            TM tm = IsTone ? TM.Tone : TM.Speech;
            MeasurementSettings guessingMs = new MeasurementSettingsCalculator(_config, tm, (IAudioDevice)null).GetContinuousMeasurementSettings(toTurnOnMasking, channel);
            MeasurementSettingsValidationResult validationResult = ((MeasurementSettingsValidator)new MeasurementSettingsValidatorT2(AudService.Instance.Audiometer.GetCustomCorrector(), true)).Validate(_measurementSettings, guessingMs);
            if (validationResult.TransducerErrors.Any()) return;
            var isMaskingOnAfterConnect = MeasurementSettingsHelper.IsMaskingOn(validationResult.FullMs, channel);
            if (toTurnOnMasking != isMaskingOnAfterConnect)
            {
                RaisePropertyChanged("IsMaskingOn");
            }
            else
            {
                FireCommand(CPCommandID.Masking, toTurnOnMasking, channel);
            }
        }

        public DelegateCommand<Signal> SetMaskingSignalCommand
        {
            get { return GetValue<DelegateCommand<Signal>>("SetMaskingSignalCommand"); }
            private set { SetValue<DelegateCommand<Signal>>("SetMaskingSignalCommand", value); }
        }

        /// <summary>
        /// A masking signal goes out under the StimulusSignal command ID, aimed at the masking
        /// channel.
        /// </summary>
        private void SetMaskingSignalCommandExecute(Signal signal)
        {
            var channel = GetMaskingChannel();
            FireCommand(CPCommandID.StimulusSignal, signal, channel);
        }

        public DelegateCommand<IpsiContraBinaural> SetMaskingRoutingCommand
        {
            get { return GetValue<DelegateCommand<IpsiContraBinaural>>("SetMaskingRoutingCommand"); }
            private set { SetValue<DelegateCommand<IpsiContraBinaural>>("SetMaskingRoutingCommand", value); }
        }

        /// <summary>
        /// Nothing is sent when GetRouting returns null, which happens for IpsiContraBinaural
        /// values other than the three it handles.
        /// </summary>
        private void SetMaskingRoutingCommandExecute(IpsiContraBinaural ipsiContraBinaural)
        {
            var routingOrNull = GetRouting(ipsiContraBinaural);
            if (routingOrNull != null)
            {
                var routing = routingOrNull.Value;
                var maskingChannel = GetMaskingChannel();
                FireCommand(CPCommandID.RoutingStimulator, routing, maskingChannel);
            }
        }

        /// <summary>
        /// Ipsilateral asks the current measurement side for its routing with isRight true, and
        /// contralateral with false. Binaural maps to Both without reading the settings, and any
        /// other value gives null.
        /// </summary>
        private RoutingSelection? GetRouting(IpsiContraBinaural icb)
        {
            switch (icb)
            {
                case IpsiContraBinaural.ContraLateral:
                case IpsiContraBinaural.Ipsilateral:
                    var isRight = icb == IpsiContraBinaural.Ipsilateral;
                    return _measurementSettings.MeasCond.GetSide().GetRouting(isRight);
                case IpsiContraBinaural.Binaural:
                    return RoutingSelection.Both;
            }
            return null;
        }

        public DelegateCommand<Signal> SetStimulusSignalCommand
        {
            get { return GetValue<DelegateCommand<Signal>>("SetStimulusSignalCommand"); }
            private set { SetValue<DelegateCommand<Signal>>("SetStimulusSignalCommand", value); }
        }

        /// <summary>
        /// Goes through FireStimulusSignalCommand, so choosing fresh noise also switches pulsing
        /// off.
        /// </summary>
        private void SetStimulusSignalCommandExecute(Signal signal)
        {
            var stimChannel = GetStimulusChannel();
            FireStimulusSignalCommand(signal, stimChannel);
        }

        public DelegateCommand<SoundSource> SetSoundSourceCommand
        {
            get { return GetValue<DelegateCommand<SoundSource>>("SetSoundSourceCommand"); }
            private set { SetValue<DelegateCommand<SoundSource>>("SetSoundSourceCommand", value); }
        }

        /// <summary>
        /// The sound source is sent for the stimulus channel only.
        /// </summary>
        private void SetSoundSourceCommandExecute(SoundSource source)
        {
            var stimChannel = GetStimulusChannel();
            FireCommand(CPCommandID.SoundSource, source, stimChannel);
        }

        public DelegateCommand TogglePulsedCommand
        {
            get { return GetValue<DelegateCommand>("TogglePulsedCommand"); }
            private set { SetValue<DelegateCommand>("TogglePulsedCommand", value); }
        }

        /// <summary>
        /// Sends the opposite of IsPulsed as the new presentation and leaves IsPulsed itself to be
        /// updated by the next UpdateControl.
        /// </summary>
        private void TogglePulsedCommandExecute()
        {
            var stimChannel = GetStimulusChannel();
            FireCommand(CPCommandID.StimPresentation, IsPulsed == false, stimChannel); //toggle Pulsed
        }

        public DelegateCommand ToggleStimLockCommand
        {
            get { return GetValue<DelegateCommand>("ToggleStimLockCommand"); }
            private set { SetValue<DelegateCommand>("ToggleStimLockCommand", value); }
        }

        /// <summary>
        /// Sends a null argument, so the current stim lock state is not passed along; the tracking
        /// toggle below does the same.
        /// </summary>
        private void ToggleStimLockCommandExecute()
        {
            var stimChannel = GetStimulusChannel();
            FireCommand(CPCommandID.StimLock, null, stimChannel);
        }

        public DelegateCommand ToggleTrackingCommand
        {
            get { return GetValue<DelegateCommand>("ToggleTrackingCommand"); }
            private set { SetValue<DelegateCommand>("ToggleTrackingCommand", value); }
        }

        private void ToggleTrackingCommandExecute()
        {
            var stimChannel = GetStimulusChannel();
            FireCommand(CPCommandID.TrackingMode, null, stimChannel);
        }

        public DelegateCommand<StepSize> SetStepSizeCommand
        {
            get { return GetValue<DelegateCommand<StepSize>>("SetStepSizeCommand"); }
            private set { SetValue<DelegateCommand<StepSize>>("SetStepSizeCommand", value); }
        }

        /// <summary>
        /// The step size is sent for the stimulus channel; IsDbStep1 and IsDbStep5 change only when
        /// UpdateControl reads LevelStep back.
        /// </summary>
        private void SetStepSizeCommandExecute(StepSize stepSize)
        {
            var stimChannel = GetStimulusChannel();
            FireCommand(CPCommandID.StepSize, stepSize, stimChannel);
        }

        public DelegateCommand ToggleStimulusSignalCommand
        {
            get { return GetValue<DelegateCommand>("ToggleStimulusSignalCommand"); }
            private set { SetValue<DelegateCommand>("ToggleStimulusSignalCommand", value); }
        }

        /// <summary>
        /// Gives the calculator the config-allowed signals for the current mode, and it picks the
        /// one after StimulusSignal; fresh noise then also switches pulsing off.
        /// </summary>
        private void ToggleStimulusSignalCommandExecute()
        {
            var stimChannel = GetStimulusChannel();
            var maskChannel = GetMaskingChannel();
            var update = new SignalCalculator(IsTone, _config, _measurementSettings, AudService.Instance.Audiometer, GetAvailableStimulusSignals(IsTone), stimChannel, maskChannel);
            var nextSignal = update.GetNextStimulus(StimulusSignal);
            FireStimulusSignalCommand(nextSignal, stimChannel);
        }

        private List<Signal> GetAvailableStimulusSignals(bool isTone)
        {
            return isTone ? GetAvailableToneStimulusSignals() : GetAvailableSpeechStimulusSignals();
        }

        /// <summary>
        /// Returns Tone, Warble and FreshNoise in that order. GetAvailableStimulusSignals calls
        /// this only in tone mode, where all three are allowed.
        /// </summary>
        private List<Signal> GetAvailableToneStimulusSignals()
        {
            var list = new List<Signal>();
            if (IsToneSignalAllowedByConfig)
            {
                list.Add(Signal.Tone);
            }

            if (IsWarbleAllowedByConfig)
            {
                list.Add(Signal.Warble);
            }

            if (IsFreshNoiseAllowedByConfig)
            {
                list.Add(Signal.FreshNoise);
            }

            return list;
        }

        /// <summary>
        /// Returns Microphone, SourceA and SourceB in that order; with the flags set in
        /// SetGuiConfiguration, the list is empty in tone mode.
        /// </summary>
        private List<Signal> GetAvailableSpeechStimulusSignals()
        {
            var list = new List<Signal>();

            if (IsMicStimulusAllowedByConfig)
            {
                list.Add(Signal.Microphone);
            }

            if (_isSourceAStimulusAllowedByConfig)
            {
                list.Add(Signal.SourceA);
            }

            if (_isSourceBStimulusAllowedByConfig)
            {
                list.Add(Signal.SourceB);
            }

            return list;
        }

        /// <summary>
        /// Returns Mcl, Ucl and Threshold in that order in tone mode, and an empty list in speech
        /// mode, where all three flags are false.
        /// </summary>
        private List<ToneMeasurementType> GetAvailableToneCurveSelections()
        {
            var list = new List<ToneMeasurementType>();

            if (IsMclAllowedByConfig)
            {
                list.Add(ToneMeasurementType.Mcl);
            }

            if (IsUclAllowedByConfig)
            {
                list.Add(ToneMeasurementType.Ucl);
            }

            if (IsThresholdAllowedByConfig)
            {
                list.Add(ToneMeasurementType.Threshold);
            }

            return list;
        }

        /// <summary>
        /// Returns Sdt, Srt, Mcl, Ucl and Wrs in that order in speech mode, and an empty list in
        /// tone mode.
        /// </summary>
        private List<SpeechMeasurementType> GetAvailableSpeechCurveSelections()
        {
            var list = new List<SpeechMeasurementType>();

            if (IsSdtAllowedByConfig)
            {
                list.Add(SpeechMeasurementType.Sdt);
            }

            if (IsSrtAllowedByConfig)
            {
                list.Add(SpeechMeasurementType.Srt);
            }

            if (IsMclSpeechAllowedByConfig)
            {
                list.Add(SpeechMeasurementType.Mcl);
            }

            if (IsUclSpeechAllowedByConfig)
            {
                list.Add(SpeechMeasurementType.Ucl);
            }

            if (IsWrsAllowedByConfig)
            {
                list.Add(SpeechMeasurementType.Wrs);
            }

            return list;
        }

        public DelegateCommand OpenOrCloseMalDialogCommand
        {
            get { return GetValue<DelegateCommand>("OpenOrCloseMalDialogCommand"); }
            private set { SetValue<DelegateCommand>("OpenOrCloseMalDialogCommand", value); }
        }

        /// <summary>
        /// Reads the runtime state rather than IsMalDialogOpen and inverts it. The chained
        /// assignment writes the result to both, so they agree after the call even if they differed
        /// before.
        /// </summary>
        private void OpenOrCloseMalDialogCommandExecute()
        {
            var isOpen = _config.RuntimeState.MonitorAndLevelDialogOpen;
            _config.RuntimeState.MonitorAndLevelDialogOpen = IsMalDialogOpen = isOpen == false;
        }

        public DelegateCommand OpenTestSelectorCommand
        {
            get { return GetValue<DelegateCommand>("OpenTestSelectorCommand"); }
            private set { SetValue<DelegateCommand>("OpenTestSelectorCommand", value); }
        }

        /// <summary>
        /// Always asks for the dialog to open; IsTestSelectorOpen follows the opened and closed
        /// notifications.
        /// </summary>
        private void OpenTestSelectorCommandExecute()
        {
            var eventArgs = new EventArgs<DialogOnOffControlCommand>(new DialogOnOffControlCommand(DialogID.TestSelectorDialog, true, null));
            _eventRaiser.OnUICommand(eventArgs);
        }

        public DelegateCommand OpenOrCloseTalkForwardDialogCommand
        {
            get { return GetValue<DelegateCommand>("OpenOrCloseTalkForwardDialogCommand"); }
            private set { SetValue<DelegateCommand>("OpenOrCloseTalkForwardDialogCommand", value); }
        }

        /// <summary>
        /// Sends the opposite of IsTalkForwardDialogOpen; the flag itself changes when
        /// UpdateControl reads InterCom.TalkForwardOn back.
        /// </summary>
        private void OpenOrCloseTalkForwardDialogCommandExecute()
        {
            var stimChannel = GetStimulusChannel();
            FireCommand(CPCommandID.TalkForwardDialog, IsTalkForwardDialogOpen == false, stimChannel);
        }

        /// <summary>
        /// The single point where panel commands leave the view model; every command goes out with
        /// its argument and the resolved channel.
        /// </summary>
        private void FireCommand(CPCommandID commandId, Object argument, Channel channel)
        {
            _eventRaiser.OnCommand(commandId, argument, channel);
        }

        /// <summary>
        /// For FreshNoise, a StimPresentation false command goes out before the signal change, so
        /// pulsing is off by the time fresh noise is selected. Any other signal sends only the
        /// signal command.
        /// </summary>
        private void FireStimulusSignalCommand(Signal signal, Channel stimulusChannel)
        {
            if (signal == Signal.FreshNoise)
            {
                //Pulsed should be turned off if the signal is fresh noise
                FireCommand(CPCommandID.StimPresentation, false, stimulusChannel);
            }

            FireCommand(CPCommandID.StimulusSignal, signal, stimulusChannel);
        }

        // The data in the gui.
        internal void UpdateControl(IMeasurementSettings ms, IDeltaMeasurementSettings deltaMs)
        {
            // Raised first and cleared only at the end, so any SNR command triggered while
            // properties are assigned is dropped.
            _insideUpdateControl = true;
            // Both channels are read once up front, so every value below comes from the same
            // channel assignment.
            var stimulusChannel = GetStimulusChannel();
            var maskingChannel = GetMaskingChannel();

            // Stored before anything else, because GetRouting, the masking text and the
            // selectability updates below read _measurementSettings. The cast requires the
            // concrete MeasurementSettings type.
            _measurementSettings = (MeasurementSettings)ms;

            CurveSelectionTone = ms.MeasCond.ToneMeasurementType;

            CurveSelectionSpeech = ms.MeasCond.SpeechMeasurementType;
            TheSnrMode = ms.MeasCond.SpeechMeasurementSnrMode;
            TheSnr = ms.MeasCond.SpeechMeasurementSNRinDB;

            // TheRouting comes from the measurement side, not from the stimulus channel.
            EarStates stateToControlFrom = ms.MeasCond.GetSide();
            var routing = stateToControlFrom.GetRouting();
            TheRouting = routing;

            // UpdateStimulusTransducer reads the previous StimulusTransducer and selectability
            // flags, so it runs before anything replaces them.
            UpdateStimulusTransducer(ms, stimulusChannel);
            MaskingTransducer = MeasurementSettingsHelper.GetValueTransducer(ms, maskingChannel);
            IsMaskingOn = MeasurementSettingsHelper.IsMaskingOn(ms, maskingChannel);

            // Dual stimulus means both channels carry a stimulus at once.
            IsDualStimulus = ms.IsCh1Stimulus() && ms.IsCh2Stimulus();
            MaskingSignal = MeasurementSettingsHelper.GetValueSignal(ms, maskingChannel);
            IsBinauralMasking = ms.MeasCond.IsBinauralMasking();
            // Binaural masking excludes ipsi, but contra is taken from the routing as it is.
            IsIpsiMasking = !IsBinauralMasking && ms.MeasCond.IsIpsilateralRouting();
            IsContraMasking = ms.MeasCond.IsContralateralRouting();
            StimulusSignal = MeasurementSettingsHelper.GetValueSignal(ms, stimulusChannel);

            SpeechStimulusSource = ms.MeasCond.SpeechStimulusSourceSelection.GetSignalFrom();
            IsSpeechStimulusSourceEqualToSourceB = SpeechStimulusSource == Signal.SourceB;

            // Both derived flags depend on StimulusSignal and MaskingSignal, so they follow their
            // assignments.
            IsStimulusSignalSourceAOrSourceB = StimulusSignal == Signal.SourceA || StimulusSignal == Signal.SourceB;
            AreStimulusAndMaskingTheSameSignal = MaskingSignal == StimulusSignal;

            // The same object is cast to IDeltaMeasurementSettings to read the sound source, so ms
            // must implement that interface as well.
            var isMS = (IDeltaMeasurementSettings)ms;
            SpeechSoundSource = MeasurementSettingsHelper.GetValueSoundSourceSelection(isMS);
            IsPulsed = MeasCondHelper.GetPresentType(ms.MeasCond, stimulusChannel) == TPresentType.Pulsed;
            IsStimLock = ms.StimLock;
            IsTracking = ms.LevelLock;
            // A LevelStep of 10 sets IsDbStep1; any other value sets IsDbStep5.
            IsDbStep1 = ms.LevelStep == 10;
            IsDbStep5 = IsDbStep1 == false;
            IsTalkForwardDialogOpen = ms.InterCom.TalkForwardOn;
            // The texts are built last because they read IsDbStep1, IsStimLock, IsTracking,
            // MaskingSignal, MaskingTransducer, the masking-side flags and TheRouting set above.
            StimulusSelectionHyperlinkText = GetStimulusSelectionHyperlinkText();
            MaskingTypeHyperlinkText = GetMaskingTypeOptionsHyperlinkText();
            MaskingOptionsHyperlinkText = GetMaskingOptionsHyperlinkText();

            MiThresholdHeader = string.Format("{0} - {1} ({2})", WpfStringResource.AUD, WpfStringResource.Threshold, WpfStringResource.THR);

            // After SetGuiConfiguration this permission is true, so every update refreshes both
            // the context-menu and the panel binaural flags.
            if (_isBinauralStimulusAllowedByConfig)
            {
                UpdateStimulusRoutingSelectability(true);
            }

            // Masking transducer selectability is refreshed only when the delta's first signal
            // output is an air transducer; otherwise the earlier flags stay.
            if (deltaMs.MeasCond.SignalOutput1.IsAir())
            {
                UpdateMaskingTransducerSelectability();
            }

            if (IsTone == false)
            {
                UpdateStimulusSignalSelectability();
            }

            _insideUpdateControl = false;
        }

        /// <summary>
        /// The previous value is captured before the aided flags and the transducer are recomputed,
        /// so the speaker buttons can tell whether the speaker choice changed.
        /// </summary>
        private void UpdateStimulusTransducer(IMeasurementSettings ms, Channel stimChannel)
        {
            IsStimulusSpeaker = ms.MeasCond.IsStimulusChannelFreeField();
            var oldValue = StimulusTransducer;

            var condition = MeasCondHelper.GetCondition(ms.MeasCond, stimChannel);
            _isAided1 = condition == THICondition.SpeakerAided;
            _isAided2 = condition == THICondition.SpeakerAided2;

            // GetStimulusTransducer may return a different transducer when the one in the settings
            // does not pass verification.
            var transducer = GetStimulusTransducer(ms, stimChannel);
            var newValue = ConfigurationTypesEnumUtil.Convert(transducer, condition);

            // Runs with the incoming value before StimulusTransducer is assigned, so the insert
            // and phone flags follow the new transducer.
            UpdateAllowXyzToBeShown(newValue);

            // Speaker buttons are reassigned only on a new speaker value. For example, moving from
            // unaided speaker to aided 1 gives ShowSpeakerButton false, ShowSpeakerButtonAided1
            // true and ShowSpeakerButtonAided2 false.
            if (newValue.IsSpeaker() && oldValue != newValue)
            {
                ShowSpeakerButton = _isAided1 == false && _isAided2 == false;
                ShowSpeakerButtonAided1 = _isAided1;
                ShowSpeakerButtonAided2 = _isAided2;
            }

            StimulusTransducer = newValue;
        }

        /// <summary>
        /// Resolves the stimulus transducer with a fallback chain. The transducer from the settings
        /// is used if it verifies. Otherwise the current transducer is kept unless it is Insert. If
        /// it is Insert, Insert is used when it verifies, and failing that, the calculator's next
        /// choice after Insert.
        /// </summary>
        private TransducerSelection GetStimulusTransducer(IMeasurementSettings ms, Channel stimChannel)
        {
            var stimTransducerFromMeasurementSettings = MeasurementSettingsHelper.GetValueTransducer(ms, stimChannel);

            var update = new StimulusTransducerCalculator(_config,
                                                          StimulusTransducer,
                                                          AllowPhoneButtonToBeShown && IsPhoneSelectable,
                                                          ShowSpeakerButton,
                                                          ShowSpeakerButtonAided1,
                                                          GetAvailableStimulusTransducers());

            var verified = update.Verify(stimTransducerFromMeasurementSettings);

            if (verified)
            {
                return stimTransducerFromMeasurementSettings;
            }

            // A failed verification keeps the displayed transducer for anything but Insert, so the
            // panel does not jump.
            if (StimulusTransducer != TransducerSelectionWithAided.Insert)
            {
                return StimulusTransducer.Convert();
            }

            if (update.Verify(TransducerSelection.Insert))
            {
                return TransducerSelection.Insert;
            }

            var updatedValue = update.GetNext(TransducerSelectionWithAided.Insert);
            return updatedValue.Item1;
        }

        /// <summary>
        /// Joins the active options with ", " and cuts the trailing separator. With IsDbStep1 and
        /// IsTracking set, the builder holds "str1dBStep, Tracking, " (as resource texts), and
        /// Substring drops the last two characters. With nothing set, the result is the empty
        /// string.
        /// </summary>
        private string GetStimulusSelectionHyperlinkText()
        {
            StringBuilder builder = new StringBuilder();

            if (IsDbStep1)
            {
                builder.Append(WpfStringResource.str1dBStep);
                builder.Append(", ");
            }

            if (IsStimLock)
            {
                builder.Append(WpfStringResource.StimLock);
                builder.Append(", ");
            }

            if (IsTracking)
            {
                builder.Append(WpfStringResource.Tracking);
                builder.Append(", ");
            }

            if (builder.Length == 0)
            { return ""; }

            var textWithComma = builder.ToString();
            return textWithComma.Substring(0, textWithComma.Length - 2);
        }

        /// <summary>
        /// Passes the two resource strings to GetTextForMasking, which builds the text from
        /// _measurementSettings.
        /// </summary>
        private string GetMaskingTypeOptionsHyperlinkText()
        {
            var noMasking = WpfStringResource.strMasking;
            var noStimulus = WpfStringResource.strStimulus2;

            return _measurementSettings.MeasCond.GetTextForMasking(noMasking, noStimulus);
        }

        /// <summary>
        /// Combines signal, transducer and ear with " - ". For example, with the Insert transducer,
        /// routing Right and contra masking, the result is the converter's signal text, then
        /// Insert, then Left. If the converter returns an empty string, no leading separator is
        /// added.
        /// </summary>
        private string GetMaskingOptionsHyperlinkText()
        {
            TM tm = IsTone ? TM.Tone : TM.Speech;
            EnumConverter converter = new EnumConverter(
                WpfStringResource.Tone,
                WpfStringResource.Warble,
                WpfStringResource.UnknownMasking,
                WpfStringResource.FreshNoise,
                WpfStringResource.NarrowBandNoise,
                WpfStringResource.SpeechNoise,
                WpfStringResource.TEN,
                WpfStringResource.WhiteNoise,
                WpfStringResource.SourceA,
                WpfStringResource.SourceB,
                WpfStringResource.Microphone);

            var maskingText = converter.Convert(MaskingSignal, tm, false);

            if (maskingText != "")
            {
                maskingText += " - ";
            }

            // HighFrequencyPhone shares the Phone label, and a transducer not listed adds nothing.
            switch (MaskingTransducer)
            {
                case TransducerSelection.Bone:
                    maskingText += WpfStringResource.Bone;
                    break;
                case TransducerSelection.Insert:
                    maskingText += WpfStringResource.Insert;
                    break;
                case TransducerSelection.Phone:
                case TransducerSelection.HighFrequencyPhone:
                    maskingText += WpfStringResource.Phone;
                    break;
                case TransducerSelection.Speaker:
                    maskingText += WpfStringResource.strSpeaker;
                    break;
            }

            // Binaural masking shows Both. Otherwise contra shows the ear opposite the stimulus
            // and ipsi the same ear, and any routing other than Right, including Both without
            // binaural masking, is treated as left.
            if (IsBinauralMasking)
            {
                maskingText = maskingText + " - " + WpfStringResource.strBoth;
            }
            else if (TheRouting == RoutingSelection.Right)
            {
                if (IsContraMasking)
                {
                    maskingText = maskingText + " - " + WpfStringResource.Left;
                }
                else
                {
                    maskingText = maskingText + " - " + WpfStringResource.Right;
                }
            }
            else
            {
                if (IsContraMasking)
                {
                    maskingText = maskingText + " - " + WpfStringResource.Right;
                }
                else
                {
                    maskingText = maskingText + " - " + WpfStringResource.Left;
                }
            }

            return maskingText;
        }

        /// <summary>
        /// The context menu is enabled only when an audiometer exists and is connected, and the
        /// dialog flag and LookPatientInTheEye are copied in both modes. It reruns on every runtime
        /// options change.
        /// </summary>
        internal void UpdateControlFromConfig()
        {
            IsContextMenuEnabled = AudService.Instance.Audiometer != null && AudService.Instance.Audiometer.Connected;
            IsMalDialogOpen = _config.RuntimeState.MonitorAndLevelDialogOpen;
            LookPatientInTheEye = _config.PluginConfiguration.LookPatientInTheEye;

            // Only for toneaudiometry!
            if (!IsTone)
            {
                return;
            }

            // Both channels' configured tone signals must allow pulsing. If channel 1 allows it
            // and channel 2 does not, pulsing is not selectable, and IsPulsed is cleared locally
            // without sending a command.
            var isAllowPulsed = (EnumUtil.AllowPulsed(_config.ToneMeasurementSettings.Channel1.Signal) && (EnumUtil.AllowPulsed(_config.ToneMeasurementSettings.Channel2.Signal)));
            IsPulsedSelectable = isAllowPulsed;
            if (!isAllowPulsed)
                IsPulsed = false;
        }

        //Notifications
        internal void UpdateControlFromNotification(NotificationId id)
        {
            // Only the two test-selector notifications are handled; any other id leaves the panel
            // unchanged.
            switch (id)
            {
                case NotificationId.TestSelectorDialogOpened:
                    IsTestSelectorOpen = true;
                    break;
                case NotificationId.TestSelectorDialogClosed:
                    IsTestSelectorOpen = false;
                    break;
            }
        }

        /// <summary>
        /// Queries the audiometer on each call, so a changed stimulus channel takes effect on the
        /// next command; AudService.Instance.Audiometer has to exist.
        /// </summary>
        private static Channel GetStimulusChannel()
        {
            return AudService.Instance.Audiometer.GetStimulusChannel();
        }

        /// <summary>
        /// The masking channel is the other one: stimulus on Channel1 gives Channel2, and stimulus
        /// on Channel2, or any value other than Channel1, gives Channel1.
        /// </summary>
        private static Channel GetMaskingChannel()
        {
            var stimulusChannel = GetStimulusChannel();
            if (stimulusChannel != Channel.Channel1)
            { return Channel.Channel1; }
            return Channel.Channel2;
        }

        /// <summary>
        /// AlwaysTrue and AlwaysFalse are constant values for bindings, set once in the
        /// constructor.
        /// </summary>
        public bool AlwaysTrue
        {
            get { return GetValue<bool>("AlwaysTrue"); }
            set { SetValue<bool>("AlwaysTrue", value); }
        }

        public bool AlwaysFalse
        {
            get { return GetValue<bool>("AlwaysFalse"); }
            set { SetValue<bool>("AlwaysFalse", value); }
        }
    }
}
