/*
 * Runs a WPF control panel for speech audiometry: it turns button clicks and context-menu requests
 * into device commands, and redraws its buttons from the measurement settings the audiometer
 * reports. The constructor connects the view model's command requests to the same OnCommand path
 * that clicks use. It also takes the speech panel setup from the configuration and shows the
 * connection state; once connected, it pulls the current settings from the audiometer.
 * button_Click picks a stimulus channel and the opposite masking channel, then issues one or more
 * commands. UpdateControl refreshes the ear, transducer, masking, signal and test-selection
 * panels. The panel setup is shared with the view model, and both must be given the new one
 * whenever the configuration changes.
 */
using Suite = BriteMex; // the old root name of these namespaces
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first.
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// Interaction logic for EasyControlPanelSpeechAstera.xaml
    /// </summary>
    public partial class EasyControlPanelSpeechAstera : EasyControlPanelCommon
    {
        #region Constructor

        /// <summary>
        /// The order of steps matters. The view model and its CommandRequest subscription exist
        /// before anything can raise a command. The setup lists are filled before the setup is
        /// handed to the view model. ViewModel and PanelSetup hold values before
        /// InitializeComponent builds the XAML bound to this control. UpdateConnectionState runs
        /// last because it writes named elements such as connectionExpander, which are assigned
        /// only during InitializeComponent.
        /// </summary>
        public EasyControlPanelSpeechAstera(Data.Configuration.IConfiguration config, ConnectionState connectionState)
        {
            DataContext = this;
            ViewModel = new EasyControlPanelViewModel(config, TM.AstraSpeech);

            ViewModel.CommandRequest += ViewModel_CommandRequest;

            Config = config;

            PanelSetup = config.PluginConfiguration.EasyControlPanelsSetup.SpeechSetup;
            // Empty lists are filled before the view model or UpdateControl reads the setup, for
            // example when UpdateControl loops over SelectableSpeechTests.
            PanelSetup.FillEmptyLists();

            ViewModel.PanelSetup = PanelSetup;

            InitializeComponent();

            UpdateConnectionState(connectionState);
        }

        /// <summary>
        /// Gets the first signal type.
        /// </summary>
        /// <returns>First signal type.</returns>
        protected override Signal GetFirstSignalType()
        {
            // Microphone starts the signal cycle, and GetNextValidSignal falls back to it for any
            // signal outside the cycle.
            return Signal.Microphone;
        }

        /// <summary>
        /// Returns the next valid signal after <paramref name="current"/>
        /// </summary>
        /// <param name="current">The current signal.</param>
        /// <returns>The next signal.</returns>
        protected override Signal GetNextValidSignal(Signal current)
        {
            // Trace: Microphone goes to StimulusA, StimulusA goes to StimulusB, and StimulusB goes
            // to whatever GetSignalAfterLastStimulus returns. Any other input, such as Tone,
            // restarts the cycle at Microphone.
            switch (current)
            {
                case Signal.Microphone:
                    return Signal.StimulusA;
                case Signal.StimulusA:
                    return Signal.StimulusB;
                case Signal.StimulusB:
                    return GetSignalAfterLastStimulus();
                default:
                    return GetFirstSignalType();
            }
        }

        /// <summary>
        /// Gets the default masking signal type.
        /// </summary>
        /// <returns>The default masking signal type.</returns>
        protected override MaskingNoiseType GetDefaultMaskingSignalType()
        {
            // The default masking noise comes from the configured speech measurement settings, not
            // from the settings the device last reported.
            return Config.SpeechMeasurementSettings.MaskingNoiseType;
        }

        #endregion
        #region Event Handling
        #region Command handling

        /// <summary>
        /// Requests from the view model take the same OnCommand route as clicks. The channel is
        /// read through Channel.Value, so a descriptor must carry a channel.
        /// </summary>
        private void ViewModel_CommandRequest(object sender, Suite.Plugin.EventArgs<CPCommandDescriptor> e)
        {
            OnCommand(e.Value.CommandID, e.Value.Argument, e.Value.Channel.Value);
        }

        #endregion
        #region Get Context Menus

        /// <summary>
        /// Each menu opener runs the same three steps. OpenContextMenu gets the target element and
        /// a menu resource key, then DimZalriVio runs, and only then is IsOpen set on that
        /// element's ContextMenu. The target's ContextMenu must therefore be non-null once
        /// OpenContextMenu returns.
        /// </summary>
        private void OpeningEarMenu(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            OpenContextMenu(earPanel, "ContextMenuEarButtons");
            DimZalriVio();
            earPanel.ContextMenu.IsOpen = true;
        }

        private void OpeningTransducerMenu(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            OpenContextMenu(stimulusTransducerPanel, "ContextMenuTransducers");
            DimZalriVio();
            stimulusTransducerPanel.ContextMenu.IsOpen = true;
        }

        private void OpeningMaskingOptionsMenu(object sender, System.Windows.RoutedEventArgs e)
        {
            // The owning ToggleButton is looked up from the click's original source. A button
            // other than buttonMaskingOn opens the masking-transducer menu, and that menu is
            // always anchored on buttonPhoneMasking, whichever masking button was pressed. A null
            // result, or buttonMaskingOn itself, opens the masking-options menu on
            // buttonMaskingOn.
            ToggleButton pressedButton = FindParentButton((System.Windows.DependencyObject)e.OriginalSource);
            if (pressedButton != null && pressedButton.Name != "buttonMaskingOn")
            {
                OpenContextMenu(maskingSelectionPanel.buttonPhoneMasking, "ContextMenuMaskingTransducers");
                DimZalriVio();
                maskingSelectionPanel.buttonPhoneMasking.ContextMenu.IsOpen = true;
            }
            else
            {
                OpenContextMenu(maskingSelectionPanel.buttonMaskingOn, "ContextMenuMaskingOptions");
                DimZalriVio();
                maskingSelectionPanel.buttonMaskingOn.ContextMenu.IsOpen = true;
            }
        }

        private void OpeningSignalTypesMenu(object sender, System.Windows.RoutedEventArgs e)
        {
            OpenContextMenu(signalSelectionPanel, "ContextMenuSignalTypes");
            DimZalriVio();
            signalSelectionPanel.ContextMenu.IsOpen = true;
        }

        private void hyperlinkPanel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The original source is cast to Hyperlink, so only hyperlink clicks should be routed
            // here. The link named SignalTypesHyperlink opens the signal-type menu, and every
            // other hyperlink goes to the masking menu logic.
            if (((System.Windows.Documents.Hyperlink)e.OriginalSource).Name == "SignalTypesHyperlink")
            {
                OpeningSignalTypesMenu(sender, e);
            }
            else
            {
                OpeningMaskingOptionsMenu(sender, e);
            }
        }

        private void OpeningTestMenu(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The sender is cast to ToggleButton, and the test menu is anchored on whichever test
            // button raised the event.
            OpenContextMenu((ToggleButton)sender, "ContextMenuTestButtons");
            DimZalriVio();
            ((ToggleButton)sender).ContextMenu.IsOpen = true;
        }
        #endregion
        #endregion
        #region Get Command on button click
        /// <summary>
        /// Dispatches every panel button by the name of the event's original source. Each case
        /// sends its commands to either the stimulus channel or the opposite channel. After the
        /// switch, the masking transducer is restored when this click moved the stimulus into bone
        /// or sound field.
        /// </summary>
        private void button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // In multi-speaker mode the stimulus always goes on Ch1; otherwise the audiometer
                // reports which channel carries the stimulus.
                Channel channel = ViewModel.IsMultiSpeaker
                    ? Channel.Ch1
                    : AudService.Instance.Audiometer.GetStimulusChannel();
                // The masking channel is always the other channel. For example, a stimulus on Ch2
                // gives masking on Ch1, and a stimulus on Ch1 gives masking on Ch2.
                Channel masterChannel = channel == Channel.Ch1
                    ? Channel.Ch2
                    : Channel.Ch1;

                // The aided condition is one setting for both channels (the device setter writes
                // Condition1 and Condition2 alike), so Condition1 serves whichever channel carries
                // the stimulus.
                AidedCondition aidedCondition = EnumUtil.AidedConditionFromTHICondition(ViewModel.MeasurementSettings.MeasCond.Condition1);
                // These are captured before any command is sent, so the checks after the switch
                // can tell whether the view model reports bone or sound field only after this
                // click's commands.
                bool previousBone = ViewModel.IsBone;
                bool previousSoundField = ViewModel.IsSoundField;

                // Names that match no case send no command, but the bone and sound-field checks
                // below still run.
                Control pressedButton = (Control)e.OriginalSource;
                switch (pressedButton.Name)
                {
                    case "buttonLeft":
                    case "buttonRight":
                        // The pressed ear button's Tag holds its EarStates value, which is turned
                        // into a routing and advanced by NextRouting. Multi-speaker mode sends
                        // that routing back as an ear state with SetEar; otherwise SetRouting is
                        // sent.
                        RoutingSelection routing = NextRouting(EnumUtil.GetRouting((EarStates)pressedButton.Tag));
                        if (ViewModel.IsMultiSpeaker)
                        {
                            OnCommand(CPCommandID.SetEar, EnumUtil.GetEarState(routing), channel);
                        }
                        else
                        {
                            OnCommand(CPCommandID.SetRouting, routing, channel);
                        }
                        break;
                    case "buttonBoth":
                        if (ViewModel.IsMultiSpeaker)
                        {
                            OnCommand(CPCommandID.SetEar, EnumUtil.GetEarState(NextRouting(RoutingSelection.Both)), channel);
                        }
                        else
                        {
                            OnCommand(CPCommandID.SetRouting, NextRouting(RoutingSelection.Both), channel);
                        }
                        break;
                    case "buttonInsert":
                        // NextStim can change aidedCondition through ref. SetAidedCondition is
                        // sent after SetTransducer, so the device receives the value NextStim
                        // left, on the stimulus channel.
                        OnCommand(CPCommandID.SetTransducer, NextStim(TransducerSelection.Insert, ref aidedCondition), channel);
                        OnCommand(CPCommandID.SetAidedCondition, aidedCondition, channel);
                        break;
                    case "buttonPhone":
                        OnCommand(CPCommandID.SetTransducer, NextStim(TransducerSelection.Phone, ref aidedCondition), channel);
                        OnCommand(CPCommandID.SetAidedCondition, aidedCondition, channel);
                        break;
                    case "buttonHfPhone":
                        OnCommand(CPCommandID.SetTransducer, NextStim(TransducerSelection.HfPhone, ref aidedCondition), channel);
                        OnCommand(CPCommandID.SetAidedCondition, aidedCondition, channel);
                        break;
                    case "buttonBone":
                        OnCommand(CPCommandID.SetTransducer, NextStim(TransducerSelection.Bone, ref aidedCondition), channel);
                        OnCommand(CPCommandID.SetAidedCondition, aidedCondition, channel);
                        break;
                    case "buttonSpeaker":
                        OnCommand(CPCommandID.SetTransducer, NextStim(TransducerSelection.Speaker, ref aidedCondition), channel);
                        OnCommand(CPCommandID.SetAidedCondition, aidedCondition, channel);
                        break;
                    case "buttonSpeakerAided1":
                        // The aided speaker buttons force the condition before NextStim runs, so
                        // NextStim starts from Aided1 here (Aided2 in the next case) rather than
                        // from the device's Condition1.
                        aidedCondition = AidedCondition.Aided1;
                        OnCommand(CPCommandID.SetTransducer, NextStim(TransducerSelection.Speaker, ref aidedCondition), channel);
                        OnCommand(CPCommandID.SetAidedCondition, aidedCondition, channel);
                        break;
                    case "buttonSpeakerAided2":
                        aidedCondition = AidedCondition.Aided2;
                        OnCommand(CPCommandID.SetTransducer, NextStim(TransducerSelection.Speaker, ref aidedCondition), channel);
                        OnCommand(CPCommandID.SetAidedCondition, aidedCondition, channel);
                        break;
                    case "buttonInsertMasking":
                        // Masking transducer buttons address the masking channel and leave the
                        // aided condition untouched.
                        OnCommand(CPCommandID.SetTransducer, NextMask(TransducerSelection.Insert), masterChannel);
                        break;
                    case "buttonPhoneMasking":
                        OnCommand(CPCommandID.SetTransducer, NextMask(TransducerSelection.Phone), masterChannel);
                        break;
                    case "buttonHfPhoneMasking":
                        OnCommand(CPCommandID.SetTransducer, NextMask(TransducerSelection.HfPhone), masterChannel);
                        break;
                    case "buttonBoneMasking":
                        OnCommand(CPCommandID.SetTransducer, NextMask(TransducerSelection.Bone), masterChannel);
                        break;
                    case "buttonSpeakerMasking":
                        OnCommand(CPCommandID.SetTransducer, NextMask(TransducerSelection.Speaker), masterChannel);
                        break;
                    case "buttonMaskingOn":
                        // The toggle's IsChecked, a nullable bool, is passed unchanged as the
                        // masking on/off argument.
                        OnCommand(CPCommandID.SetMaskingOn, ((ToggleButton)pressedButton).IsChecked, masterChannel);
                        break;
                    case "buttonPureTone":
                        // Signal buttons without the 2 suffix set the stimulus channel's signal.
                        // Their twins from buttonPureTone2 to buttonSWN2 send the same signals to
                        // the masking channel.
                        OnCommand(CPCommandID.SetSignal, NextSignal(Signal.Tone), channel);
                        break;
                    case "buttonWarble":
                        OnCommand(CPCommandID.SetSignal, NextSignal(Signal.Warble), channel);
                        break;
                    case "buttonFreshNoise":
                        OnCommand(CPCommandID.SetSignal, NextSignal(Signal.FreshBabble), channel);
                        break;
                    case "buttonNBN":
                        OnCommand(CPCommandID.SetSignal, NextSignal(Signal.NarrowBandNoise), channel);
                        break;
                    case "buttonWN":
                        OnCommand(CPCommandID.SetSignal, NextSignal(Signal.WhiteNoise), channel);
                        break;
                    case "buttonTen":
                        OnCommand(CPCommandID.SetSignal, NextSignal(Signal.Ansi), channel);
                        break;
                    case "buttonMic":
                        OnCommand(CPCommandID.SetSignal, NextSignal(Signal.Microphone), channel);
                        break;
                    case "buttonSrcA":
                        OnCommand(CPCommandID.SetSignal, NextSignal(Signal.StimulusA), channel);
                        break;
                    case "buttonSrcB":
                        OnCommand(CPCommandID.SetSignal, NextSignal(Signal.StimulusB), channel);
                        break;
                    case "buttonSWN":
                        OnCommand(CPCommandID.SetSignal, NextSignal(Signal.WidebandNoise), channel);
                        break;
                    case "buttonPureTone2":
                        OnCommand(CPCommandID.SetSignal, NextSignal(Signal.Tone), masterChannel);
                        break;
                    case "buttonWarble2":
                        OnCommand(CPCommandID.SetSignal, NextSignal(Signal.Warble), masterChannel);
                        break;
                    case "buttonFreshNoise2":
                        OnCommand(CPCommandID.SetSignal, NextSignal(Signal.FreshBabble), masterChannel);
                        break;
                    case "buttonNBN2":
                        OnCommand(CPCommandID.SetSignal, NextSignal(Signal.NarrowBandNoise), masterChannel);
                        break;
                    case "buttonWN2":
                        OnCommand(CPCommandID.SetSignal, NextSignal(Signal.WhiteNoise), masterChannel);
                        break;
                    case "buttonTen2":
                        OnCommand(CPCommandID.SetSignal, NextSignal(Signal.Ansi), masterChannel);
                        break;
                    case "buttonMic2":
                        OnCommand(CPCommandID.SetSignal, NextSignal(Signal.Microphone), masterChannel);
                        break;
                    case "buttonSrcA2":
                        OnCommand(CPCommandID.SetSignal, NextSignal(Signal.StimulusA), masterChannel);
                        break;
                    case "buttonSrcB2":
                        OnCommand(CPCommandID.SetSignal, NextSignal(Signal.StimulusB), masterChannel);
                        break;
                    case "buttonSWN2":
                        OnCommand(CPCommandID.SetSignal, NextSignal(Signal.WidebandNoise), masterChannel);
                        break;
                    case "buttonSdt":
                    case "buttonSdt2":
                        // Both buttons of each test pair send the same test type on the stimulus
                        // channel. UpdateControl shows only one button of a pair at a time,
                        // depending on CycleTests.
                        OnCommand(CPCommandID.SetSpeechMeasurementType, NextSpeechTest(Suite.Data.Audiogram.AudCommon.SpeechMeasurementType.SpeechDetectionSimple), channel);
                        break;
                    case "buttonSrt":
                    case "buttonSrt2":
                        OnCommand(CPCommandID.SetSpeechMeasurementType, NextSpeechTest(Suite.Data.Audiogram.AudCommon.SpeechMeasurementType.SpeechRecognitionSimple), channel);
                        break;
                    case "buttonWrsSrs":
                    case "buttonWrsSrs2":
                        OnCommand(CPCommandID.SetSpeechMeasurementType, NextSpeechTest(Suite.Data.Audiogram.AudCommon.SpeechMeasurementType.WordRecognitionScoreInSpeechShape), channel);
                        break;
                    case "buttonMcl":
                    case "buttonMcl2":
                        OnCommand(CPCommandID.SetSpeechMeasurementType, NextSpeechTest(Suite.Data.Audiogram.AudCommon.SpeechMeasurementType.MostComfortableListening), channel);
                        break;
                    case "buttonUcl":
                    case "buttonUcl2":
                        OnCommand(CPCommandID.SetSpeechMeasurementType, NextSpeechTest(Suite.Data.Audiogram.AudCommon.SpeechMeasurementType.UncomfortableListening), channel);
                        break;
                    case "buttonTalkForward":
                        // The argument is read from testSelectorPanel's own button rather than
                        // from the event source.
                        OnCommand(CPCommandID.SetTalkForward, testSelectorPanel.buttonTalkForward.IsChecked, channel);
                        break;
                    case "buttonTestSelector":
                        // A UI command for the EasyPanel dialog is raised, and the selector is
                        // unchecked straight away. HandleNotification sets its checked state again
                        // when the open and close notifications arrive.
                        OnUICommand(new Suite.Plugin.EventArgs<DialogOnOffControlCommand>(new DialogOnOffControlCommand(DialogID.EasyPanel, true, null)));
                        testSelectorPanel.buttonTestSelector.IsChecked = false;
                        break;
                }
                // These run only on a change from false to true, not when bone or sound field was
                // already set. The masking channel then gets the masking transducer the view model
                // last kept for that mode.
                if (ViewModel.IsBone && !previousBone)
                {
                    OnCommand(CPCommandID.SetTransducer, ViewModel.LastBoneMaskingTransducer, masterChannel);
                }
                if (ViewModel.IsSoundField && !previousSoundField)
                {
                    OnCommand(CPCommandID.SetTransducer, ViewModel.LastSoundFieldMaskingTransducer, masterChannel);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the casts, the channel lookup or the commands is shown in a
                // dialog and not rethrown, so a failing click ends here.
                Diagnostics.ExceptionHandler.ShowExceptionDialog(ex);
            }
        }

        #endregion
        #region Update control

        /// <summary>
        /// Updates the connection state.
        /// </summary>
        /// <param name="connectionState">State of the connection.</param>
        protected override void UpdateConnectionState(ConnectionState connectionState)
        {
            // Each of the three elements is made visible only when the state matches its own
            // value. Disconnected shows connectionExpander, Connecting shows connectingExpander,
            // and Connected shows connectedBorder.
            connectionExpander.Visibility = ToVisible(connectionState == ConnectionState.Disconnected);
            connectingExpander.Visibility = ToVisible(connectionState == ConnectionState.Connecting);
            connectedBorder.Visibility = ToVisible(connectionState == ConnectionState.Connected);

            if (connectionState == ConnectionState.Connected)
            {
                IMeasurementSettings measurementSettings;
                // On connect, the settings are read from the audiometer through an out parameter
                // and stored in the view model, without waiting for the next UpdateControl call.
                AudService.Instance.Audiometer.GetMeasurementSettings(out measurementSettings);
                ViewModel.MeasurementSettings = measurementSettings;
            }
        }

        /// <summary>
        /// Redraws the panel from the given settings. ViewModel.MeasurementSettings is set first,
        /// and every later read of ViewModel in this method comes after it.
        /// </summary>
        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            ViewModel.MeasurementSettings = measSettings;

            // Выбираем канал
            Channel channel = ViewModel.IsMultiSpeaker
                ? Channel.Ch1
                : MeasCondHelper.GetStimulusChannel(measSettings.MeasCond);
            // The pairing is the same as in button_Click, but here the stimulus channel comes from
            // the settings' MeasCond rather than from the audiometer.
            Channel masterChannel = channel == Channel.Ch1
                ? Channel.Ch2
                : Channel.Ch1;

            // Определяем валидность бинаурала.
            isBinauralValid = MeasCondHelper.IsRoutingValid(measSettings, EarStates.Binaural, Channel.Ch1);

            // Определяем текущее направление подачи.
            EarStates side = MeasCondHelper.GetSide(measSettings.MeasCond);
            // The ear panel gets the current side along with the setup's routing-cycle and
            // binaural-selection flags.
            earPanel.UpdateStimulusRouting(side, PanelSetup.CycleRouting, PanelSetup.SelectableBinaural);

            // Выбираем транс.
            TransducerSelection transducer = MeasurementSettingsHelper.GetValueTransducer(measSettings, channel);
            // The condition passed belongs to the stimulus channel: Condition1 for Ch1, Condition2
            // for Ch2.
            stimulusTransducerPanel.UpdateTransducer(transducer, channel == Channel.Ch1 ? measSettings.MeasCond.Condition1 : measSettings.MeasCond.Condition2);
            // Masking transducer.
            TransducerSelection maskingTrasducer = MeasurementSettingsHelper.GetValueTransducer(measSettings, masterChannel);
            // The reverse flag is taken from the masking channel, for example Channel1Reverse when
            // the stimulus is on Ch2.
            bool reversed = masterChannel == Channel.Ch1 ? measSettings.Channel1Reverse : measSettings.Channel2Reverse;

            maskingSelectionPanel.UpdateButtons(maskingTrasducer, reversed);

            // Определечение сигнала маскирующего и стимулирующего шума //
            bool cycleSignalType = PanelSetup.CycleSignalType || ViewModel.IsMultiSpeaker;

            Signal signal = MeasurementSettingsHelper.GetValueSignal(measSettings, channel);
            Signal masterSignal = MeasurementSettingsHelper.GetValueSignal(measSettings, masterChannel);

            // In multi-speaker mode, cycleSignalType is true even when the setup turns signal
            // cycling off.
            signalSelectionPanel.UpdateButtons(signal, masterSignal, PanelSetup.SelectableSignalTypes, cycleSignalType, ViewModel.IsMultiSpeaker);

            // Определяем тип теста и обрабатываем его.
            ToggleButton currentButton;
            // Picks the toggle that stands for the current test. In cycle mode this is the 2
            // variant, except for WRS, which has only buttonWrsSrs. A test type outside these five
            // throws ArgumentOutOfRangeException, which this method does not catch.
            switch (measSettings.MeasCond.SpeechMeasurementType)
            {
                case Suite.Data.Audiogram.AudCommon.SpeechMeasurementType.SpeechDetectionSimple:
                    currentButton = PanelSetup.CycleTests ? buttonSdt2 : buttonSdt;
                    break;
                case Suite.Data.Audiogram.AudCommon.SpeechMeasurementType.SpeechRecognitionSimple:
                    currentButton = PanelSetup.CycleTests ? buttonSrt2 : buttonSrt;
                    break;
                case Suite.Data.Audiogram.AudCommon.SpeechMeasurementType.WordRecognitionScoreInSpeechShape:
                    currentButton = buttonWrsSrs;
                    break;
                case Suite.Data.Audiogram.AudCommon.SpeechMeasurementType.MostComfortableListening:
                    currentButton = PanelSetup.CycleTests ? buttonMcl2 : buttonMcl;
                    break;
                case Suite.Data.Audiogram.AudCommon.SpeechMeasurementType.UncomfortableListening:
                    currentButton = PanelSetup.CycleTests ? buttonUcl2 : buttonUcl;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Every test button and stack panel is collapsed, and the widths are reset to
            // MediumButtonSize before the branches below show the needed ones again. This stops a
            // width enlarged by an earlier call from sticking after the setup changes.
            buttonWrsSrs.Visibility = buttonSdt.Visibility = buttonSdt2.Visibility
                = buttonSrt.Visibility = buttonSrt2.Visibility
                = buttonMcl.Visibility = buttonMcl2.Visibility
                = buttonUcl.Visibility = buttonUcl2.Visibility = Visibility.Collapsed;

            stackPanelWrsSrs.Visibility = stackPanelSdtSrt.Visibility = stackPanelMclUcl.Visibility = Visibility.Collapsed;

            buttonSdt.Width = buttonSrt.Width = (double)Resources["MediumButtonSize"];
            buttonMcl.Width = buttonUcl.Width = (double)Resources["MediumButtonSize"];

            if (PanelSetup.CycleTests)
            {
                // In cycle mode only the current test's button is visible, and it is left
                // unchecked. stackPanelWrsSrs is the only stack panel this branch shows.
                currentButton.Visibility = Visibility.Visible;
                currentButton.IsChecked = false;

                borderTestSelection.Background = System.Windows.Media.Brushes.Transparent;
                borderTestSelection.Margin = new System.Windows.Thickness(0);

                stackPanelMclUcl.Margin = new System.Windows.Thickness(0);

                stackPanelWrsSrs.Visibility = Visibility.Visible;
            }
            else
            {
                // In selection mode every button is unchecked first, so only currentButton ends up
                // checked after the loop.
                buttonSdt.IsChecked = buttonSrt.IsChecked = buttonWrsSrs.IsChecked = buttonMcl.IsChecked = buttonUcl.IsChecked = false;

                foreach (Suite.Data.Audiogram.AudCommon.SpeechMeasurementType setup in PanelSetup.SelectableSpeechTests)
                {
                    switch (setup)
                    {
                        case Suite.Data.Audiogram.AudCommon.SpeechMeasurementType.SpeechDetectionSimple:
                            buttonSdt.Visibility = Visibility.Visible;
                            stackPanelSdtSrt.Visibility = Visibility.Visible;
                            break;
                        case Suite.Data.Audiogram.AudCommon.SpeechMeasurementType.SpeechRecognitionSimple:
                            buttonSrt.Visibility = Visibility.Visible;
                            stackPanelSdtSrt.Visibility = Visibility.Visible;
                            break;
                        case Suite.Data.Audiogram.AudCommon.SpeechMeasurementType.WordRecognitionScoreInSpeechShape:
                            buttonWrsSrs.Visibility = Visibility.Visible;
                            stackPanelWrsSrs.Visibility = Visibility.Visible;
                            break;
                        case Suite.Data.Audiogram.AudCommon.SpeechMeasurementType.MostComfortableListening:
                            buttonMcl.Visibility = Visibility.Visible;
                            stackPanelMclUcl.Visibility = Visibility.Visible;
                            break;
                        case Suite.Data.Audiogram.AudCommon.SpeechMeasurementType.UncomfortableListening:
                            buttonUcl.Visibility = Visibility.Visible;
                            stackPanelMclUcl.Visibility = Visibility.Visible;
                            break;
                        default:
                            // A configured test type outside the five handled here throws instead
                            // of being skipped.
                            throw new ArgumentOutOfRangeException();
                    }
                }

                currentButton.IsChecked = true;

                // A missing partner widens the button that remains. For example, if the setup
                // lists SRT and MCL only, then buttonSrt and buttonMcl become LargeButtonSize
                // while buttonSdt and buttonUcl stay collapsed.
                if (!PanelSetup.SelectableSpeechTests.Contains(Suite.Data.Audiogram.AudCommon.SpeechMeasurementType.SpeechDetectionSimple))
                {
                    buttonSrt.Width = (double)Resources["LargeButtonSize"];
                }

                if (!PanelSetup.SelectableSpeechTests.Contains(Suite.Data.Audiogram.AudCommon.SpeechMeasurementType.SpeechRecognitionSimple))
                {
                    buttonSdt.Width = (double)Resources["LargeButtonSize"];
                }

                if (!PanelSetup.SelectableSpeechTests.Contains(Suite.Data.Audiogram.AudCommon.SpeechMeasurementType.MostComfortableListening))
                {
                    buttonUcl.Width = (double)Resources["LargeButtonSize"];
                }

                if (!PanelSetup.SelectableSpeechTests.Contains(Suite.Data.Audiogram.AudCommon.SpeechMeasurementType.UncomfortableListening))
                {
                    buttonMcl.Width = (double)Resources["LargeButtonSize"];
                }

                // Only selection mode frames the test buttons with a colored border and the
                // margins from the resources; cycle mode sets a transparent border and zero
                // margins.
                borderTestSelection.Background = System.Windows.Media.Brushes.LightSteelBlue;
                borderTestSelection.Margin = (System.Windows.Thickness)Resources["MarginFull"];

                stackPanelSdtSrt.Margin = (System.Windows.Thickness)Resources["MarginNotBelow"];

                stackPanelMclUcl.Margin = (System.Windows.Thickness)Resources["MarginNotTop"];
            }

            // The talk-forward toggle follows the intercom state in the settings on every refresh.
            testSelectorPanel.buttonTalkForward.IsChecked = measSettings.InterCom.TalkForwardOn;
        }

        public override void UpdateControl(Data.Configuration.IConfiguration configParam)
        {
            // Only the ear and multi-speaker panels get the configuration directly. The test and
            // signal buttons take the new setup on the next UpdateControl call with measurement
            // settings.
            earPanel.UpdateControl(configParam);
            multiSpeakerPanel.UpdateControl(configParam);
            // The panel and the view model both take the new speech setup, with its empty lists
            // filled as in the constructor.
            PanelSetup = configParam.PluginConfiguration.EasyControlPanelsSetup.SpeechSetup;
            PanelSetup.FillEmptyLists();
            ViewModel.PanelSetup = PanelSetup;
        }

        #endregion
        #region Handle notification

        /// <summary>
        /// Handles the notification.
        /// </summary>
        /// <param name="notificationId">The notification identifier.</param>
        public override void HandleNotification(NotificationId notificationId)
        {
            // Only ContextMenuClosed reaches the base handler. The two test-selector notifications
            // just check or uncheck its toggle, and all other ids are ignored.
            switch (notificationId)
            {
                case NotificationId.ContextMenuClosed:
                    base.HandleNotification(notificationId);
                    return;
                case NotificationId.OpenTestSelectorPanel:
                    testSelectorPanel.buttonTestSelector.IsChecked = true;
                    return;
                case NotificationId.CloseTestSelectorPanel:
                    testSelectorPanel.buttonTestSelector.IsChecked = false;
                    return;
                default:
                    return;
            }
        }

        #endregion
        #region Methods on done, Props, Inner class

        /// <summary>
        /// Set in UpdateControl from whether binaural routing is valid on Ch1, whichever channel
        /// carries the stimulus.
        /// </summary>
        private bool isBinauralValid;
        #endregion

    }
}
