/*
 * Drives a tone-audiometry control panel. Clicks on its buttons become commands, each sent through
 * OnCommand on either the stimulus channel or the masking channel, and UpdateControl paints the
 * panel back from the measurement settings that result. The constructor wires the view model, the
 * configuration and the ToneSetup before InitializeComponent builds the XAML elements. The view
 * model's CommandRequest events reach OnCommand through the same path as clicks. PanelSetup and
 * ViewModel are shared by every handler. They are replaced together when a new configuration
 * arrives, but the test layout changes only on the next UpdateControl call with measurement
 * settings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    // The WPF visibility: BriteMex.Plugin.Visibility (an outer namespace) would be found first.
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// Interaction logic for EasyControlPanelToneAstera.xaml
    /// </summary>
    public partial class EasyControlPanelToneAstera : EasyControlPanelCommon
    {
        public EasyControlPanelToneAstera(IConfiguration config, ConnectionState connectionState)
        {
            // DataContext is set first so the bindings that InitializeComponent creates resolve
            // against this control, and through it against ViewModel and PanelSetup.
            DataContext = this;
            ViewModel = new EasyControlPanelViewModel(config, TM.Tone);
            // Command requests raised by the view model are forwarded unchanged to OnCommand by
            // ViewModel_CommandRequest.
            ViewModel.CommandRequest += ViewModel_CommandRequest;

            Config = config;
            PanelSetup = config.PluginConfiguration.EasyControlPanelsSetup.ToneSetup;
            // FillEmptyLists is called on every ToneSetup taken from the configuration, here and
            // in UpdateControl(IConfiguration), before the setup is handed to the view model.
            PanelSetup.FillEmptyLists();

            ViewModel.PanelSetup = PanelSetup;
            InitializeComponent();

            // Runs after InitializeComponent because the expanders and border it changes are
            // XAML-named elements, which are null until then.
            UpdateConnectionState(connectionState);
        }

        #region overloaded

        protected override Signal GetFirstSignalType()
        {
            return Signal.PureTone;
        }

        /// <summary>
        /// Gives the signal cycle for this panel: PureTone, then Warble, then FreshNoise, then
        /// whatever GetSignalAfterLastStimulus returns. Any other current value, such as
        /// NarrowBandNoise, WhiteNoise or Ten, falls through to GetFirstSignalType and restarts at
        /// PureTone.
        /// </summary>
        protected override Signal GetNextValidSignal(Signal current)
        {
            switch (current)
            {
                case Signal.PureTone:
                    return Signal.Warble;
                case Signal.Warble:
                    return Signal.FreshNoise;
                case Signal.FreshNoise:
                    return GetSignalAfterLastStimulus();
            }
            return GetFirstSignalType();
        }

        protected override MaskingNoiseType GetDefaultMaskingSignalType()
        {
            // Config is read on each call, so the default masking type follows whatever
            // ToneMeasurementSettings the configuration holds at that moment.
            return Config.ToneMeasurementSettings.MaskingNoiseType;
        }

        #endregion

        #region callbacks

        void ViewModel_CommandRequest(object sender, EventArgs<CPCommandDescriptor> e)
        {
            // Channel is read through Value, so a request whose descriptor carries no channel
            // throws here instead of being sent.
            OnCommand(e.Value.CommandID, e.Value.Argument, e.Value.Channel.Value);
        }

        #endregion

        #region Context menu
        /// <summary>
        /// Every menu opener in this region follows the same order: OpenContextMenu prepares the
        /// target's menu from the named resource, DimZalriVio is called, and IsOpen is set last.
        /// </summary>
        private void OpeningEarMenu(object sender, MouseButtonEventArgs e)
        {
            OpenContextMenu(earPanel, "ContextMenuEarButtons");
            DimZalriVio();
            earPanel.ContextMenu.IsOpen = true;
        }

        private void OpeningTransducerMenu(object sender, MouseButtonEventArgs e)
        {
            OpenContextMenu(stimulusTransducerPanel, "ContextMenuTransducers");
            DimZalriVio();
            stimulusTransducerPanel.ContextMenu.IsOpen = true;
        }

        private void OpeningMaskingOptionsMenu(object sender, RoutedEventArgs e)
        {
            // OriginalSource may be an element nested inside the button, so the owning
            // ToggleButton is looked up. When no button is found, or it is buttonMaskingOn, the
            // masking options menu opens. Any other button opens the masking transducer menu,
            // which is anchored on buttonPhoneMasking whichever button was hit.
            ToggleButton button = FindParentButton((DependencyObject)e.OriginalSource);
            if (button != null && button.Name != "buttonMaskingOn")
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

        private void OpeningSignalTypesMenu(object sender, RoutedEventArgs e)
        {
            OpenContextMenu(signalSelectionPanel, "ContextMenuSignalTypes");
            DimZalriVio();
            signalSelectionPanel.ContextMenu.IsOpen = true;
        }

        private void hyperlinkPanel_Click(object sender, RoutedEventArgs e)
        {
            // OriginalSource is cast to Hyperlink, so this handler only suits hyperlink clicks.
            // Only the hyperlink named SignalTypesHyperlink opens the signal menu, and every other
            // hyperlink goes to the masking path.
            if (((Hyperlink)e.OriginalSource).Name == "SignalTypesHyperlink")
                OpeningSignalTypesMenu(sender, e);
            else
                OpeningMaskingOptionsMenu(sender, e);
        }

        private void OpeningTestMenu(object sender, MouseButtonEventArgs e)
        {
            // Sender is cast to ToggleButton, so the handler may only be attached to toggle
            // buttons, and the menu opens on the button that was pressed.
            OpenContextMenu((ToggleButton)sender, "ContextMenuTestButtons");
            DimZalriVio();
            ((ToggleButton)sender).ContextMenu.IsOpen = true;
        }
        #endregion

        #region button click handler

        private void button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Bone and sound-field states are captured before any command is sent. The checks
                // after the switch compare against them to detect that this click switched into
                // one of those modes.
                bool boneState = ViewModel.IsBone;
                bool soundFieldState = ViewModel.IsSoundField;

                Control button = (Control)e.OriginalSource;
                string buttonName = button.Name;

                // In multi-speaker mode the stimulus always goes to Ch1. Otherwise the audiometer
                // is asked which channel carries the stimulus.
                Channel stimulusChannel = ViewModel.IsMultiSpeaker
                    ? Channel.Ch1
                    : AudService.Instance.Audiometer.GetStimulusChannel();

                // The masking channel is derived from the stimulus channel. With stimulus on Ch1,
                // masking goes to Right; with any other stimulus channel, for example Ch2, masking
                // goes to Ch1.
                Channel maskingChannel = (stimulusChannel == Channel.Ch1)
                    ? Channel.Right
                    : Channel.Ch1;

                // The current condition is passed by ref to NextStim, which may change it. The
                // ChangeCondition command that follows each ChangeTransducer sends the resulting
                // value, so the transducer always changes before the condition.
                AidedCondition condition =
                    EnumUtil.AidedConditionFromTHICondition(ViewModel.MeasurementSettings.MeasCond.Condition1);

                switch (buttonName)
                {
                    case "buttonLeft":
                    case "buttonRight":
                        // The ear button's Tag must hold an EarStates value. It is turned into a
                        // routing and advanced by NextRouting. In multi-speaker mode the new
                        // routing is converted back into an ear state and sent as a
                        // ChangeMultiSpeakerMode command instead of ChangeRouting.
                        RoutingSelection routing = NextRouting(EnumUtil.GetRouting((EarStates)button.Tag));
                        if (ViewModel.IsMultiSpeaker)
                            OnCommand(CPCommandID.ChangeMultiSpeakerMode, EnumUtil.GetEarState(routing),
                                stimulusChannel);
                        else
                            OnCommand(CPCommandID.ChangeRouting, routing, stimulusChannel);
                        break;

                    case "buttonBoth":
                        // The both-ears button always advances from LeftRight, whatever routing
                        // its Tag or the current settings hold.
                        if (ViewModel.IsMultiSpeaker)
                            OnCommand(CPCommandID.ChangeMultiSpeakerMode,
                                EnumUtil.GetEarState(NextRouting(RoutingSelection.LeftRight)), stimulusChannel);
                        else
                            OnCommand(CPCommandID.ChangeRouting, NextRouting(RoutingSelection.LeftRight),
                                stimulusChannel);
                        break;

                    case "buttonInsert":
                        OnCommand(CPCommandID.ChangeTransducer,
                            NextStim(TransducerSelection.Insert, ref condition), stimulusChannel);
                        OnCommand(CPCommandID.ChangeCondition, condition, stimulusChannel);
                        break;

                    case "buttonPhone":
                        OnCommand(CPCommandID.ChangeTransducer, NextStim(TransducerSelection.Phone, ref condition),
                            stimulusChannel);
                        OnCommand(CPCommandID.ChangeCondition, condition, stimulusChannel);
                        break;

                    case "buttonHfPhone":
                        OnCommand(CPCommandID.ChangeTransducer, NextStim(TransducerSelection.HfPhone, ref condition),
                            stimulusChannel);
                        OnCommand(CPCommandID.ChangeCondition, condition, stimulusChannel);
                        break;

                    case "buttonBone":
                        OnCommand(CPCommandID.ChangeTransducer, NextStim(TransducerSelection.Bone, ref condition),
                            stimulusChannel);
                        OnCommand(CPCommandID.ChangeCondition, condition, stimulusChannel);
                        break;

                    case "buttonSpeaker":
                        OnCommand(CPCommandID.ChangeTransducer,
                            NextStim(TransducerSelection.SoundField, ref condition), stimulusChannel);
                        OnCommand(CPCommandID.ChangeCondition, condition, stimulusChannel);
                        break;

                    case "buttonSpeakerAided1":
                        // The aided speaker buttons replace the derived condition with a headset
                        // condition before NextStim runs, and NextStim may still alter it through
                        // the ref argument.
                        condition = AidedCondition.Headset1;
                        OnCommand(CPCommandID.ChangeTransducer,
                            NextStim(TransducerSelection.SoundField, ref condition), stimulusChannel);
                        OnCommand(CPCommandID.ChangeCondition, condition, stimulusChannel);
                        break;

                    case "buttonSpeakerAided2":
                        condition = AidedCondition.Headset2;
                        OnCommand(CPCommandID.ChangeTransducer,
                            NextStim(TransducerSelection.SoundField, ref condition), stimulusChannel);
                        OnCommand(CPCommandID.ChangeCondition, condition, stimulusChannel);
                        break;

                    // The masking transducer buttons only change the transducer on the masking
                    // channel and send no condition command.
                    case "buttonInsertMasking":
                        OnCommand(CPCommandID.ChangeTransducer, NextMask(TransducerSelection.Insert),
                            maskingChannel);
                        break;

                    case "buttonPhoneMasking":
                        OnCommand(CPCommandID.ChangeTransducer, NextMask(TransducerSelection.Phone),
                            maskingChannel);
                        break;

                    case "buttonHfPhoneMasking":
                        OnCommand(CPCommandID.ChangeTransducer, NextMask(TransducerSelection.HfPhone),
                            maskingChannel);
                        break;

                    case "buttonBoneMasking":
                        OnCommand(CPCommandID.ChangeTransducer, NextMask(TransducerSelection.Bone), maskingChannel);
                        break;

                    case "buttonSpeakerMasking":
                        OnCommand(CPCommandID.ChangeTransducer, NextMask(TransducerSelection.SoundField),
                            maskingChannel);
                        break;

                    case "buttonMaskingOn":
                        // Sends the toggle's nullable IsChecked as it stands after the click.
                        OnCommand(CPCommandID.ChangeNarrowBandOnoff, ((ToggleButton)button).IsChecked, maskingChannel);
                        break;

                    case "buttonPureTone":
                        OnCommand(CPCommandID.ChangeSignal, NextSignal(Signal.PureTone), stimulusChannel);
                        break;

                    case "buttonWarble":
                        OnCommand(CPCommandID.ChangeSignal, NextSignal(Signal.Warble), stimulusChannel);
                        break;

                    case "buttonFreshNoise":
                        OnCommand(CPCommandID.ChangeSignal, NextSignal(Signal.FreshNoise), stimulusChannel);
                        break;
                    
                    case "buttonNBN":
                        OnCommand(CPCommandID.ChangeSignal, NextSignal(Signal.NarrowBandNoise), stimulusChannel);
                        break;

                    case "buttonWN":
                        OnCommand(CPCommandID.ChangeSignal, NextSignal(Signal.WhiteNoise), stimulusChannel);
                        break;

                    case "buttonTen":
                        OnCommand(CPCommandID.ChangeSignal, NextSignal(Signal.Ten), stimulusChannel);
                        break;

                    case "buttonPureTone2":
                        // Buttons with the 2 suffix use the same NextSignal stepping as the
                        // stimulus signal buttons but target the masking channel.
                        OnCommand(CPCommandID.ChangeSignal, NextSignal(Signal.PureTone), maskingChannel);
                        break;

                    case "buttonWarble2":
                        OnCommand(CPCommandID.ChangeSignal, NextSignal(Signal.Warble), maskingChannel);
                        break;

                    case "buttonFreshNoise2":
                        OnCommand(CPCommandID.ChangeSignal, NextSignal(Signal.FreshNoise), maskingChannel);
                        break;
                    
                    case "buttonNBN2":
                        OnCommand(CPCommandID.ChangeSignal, NextSignal(Signal.NarrowBandNoise), maskingChannel);
                        break;

                    case "buttonWN2":
                        OnCommand(CPCommandID.ChangeSignal, NextSignal(Signal.WhiteNoise), maskingChannel);
                        break;

                    case "buttonTen2":
                        OnCommand(CPCommandID.ChangeSignal, NextSignal(Signal.Ten), maskingChannel);
                        break;

                    case "buttonThreshold":
                    // Both threshold button names send the same command. UpdateControl shows
                    // buttonThr when PanelSetup.CycleTests is on and buttonThreshold otherwise.
                    case "buttonThr":
                        OnCommand(CPCommandID.ChangeTest, NextToneTest(ToneMeasurementType.Threshold),
                            stimulusChannel);
                        break;

                    case "buttonMcl":
                        OnCommand(CPCommandID.ChangeTest, NextToneTest(ToneMeasurementType.Mcl), stimulusChannel);
                        break;

                    case "buttonUcl":
                        OnCommand(CPCommandID.ChangeTest, NextToneTest(ToneMeasurementType.Ucl), stimulusChannel);
                        break;
                    case "buttonTalkForward":
                        // The state is read from the talk-forward button inside testSelectorPanel,
                        // not from the clicked control.
                        OnCommand(CPCommandID.ChangeTalkForward,
                            testSelectorPanel.buttonTalkForward.IsChecked, stimulusChannel);
                        break;
                    case "buttonTestSelector":
                        OnUICommand(new EventArgs<DialogOnOffControlCommand>(new DialogOnOffControlCommand(DialogID.ToneTestSelection, true, null)));
                        // The selector is unchecked right after the dialog is requested.
                        // HandleNotification checks it again when a DialogOpened notification
                        // arrives and clears it on DialogClosed.
                        testSelectorPanel.buttonTestSelector.IsChecked = false;
                        break;
                }

                // If the view model reports bone conduction now but did not before the switch, the
                // last masking transducer used with bone is restored on the masking channel.
                if (ViewModel.IsBone && boneState != true)
                {
                    OnCommand(CPCommandID.ChangeTransducer, ViewModel.LastBoneMaskingTransducer, maskingChannel);
                }
                // The same restoration is done for sound field, using the last sound-field masking
                // transducer.
                if (ViewModel.IsSoundField && soundFieldState != true)
                {
                    OnCommand(CPCommandID.ChangeTransducer, ViewModel.LastSoundFieldMaskingTransducer, maskingChannel);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the commands or the casts above is shown in a dialog and not
                // rethrown, so a failed click leaves the panel running.
                BriteMex.Diagnostics.ExceptionHandler.ShowExceptionDialog(ex, true);
            }
        }

        #endregion

        #region control update

        protected override void UpdateConnectionState(ConnectionState connectionState)
        {
            // Each of the three elements gets ToVisible of whether the state equals its own value,
            // so at most one of them matches any given state.
            connectionExpander.Visibility = ToVisible(connectionState == ConnectionState.Disconnected);
            connectingExpander.Visibility = ToVisible(connectionState == ConnectionState.Connecting);
            connectedBorder.Visibility = ToVisible(connectionState == ConnectionState.Connected);
            if (connectionState == ConnectionState.Connected)
            {
                IMeasurementSettings measurementSettings;
                // Only when connected are the current settings fetched from the audiometer and
                // stored in the view model, so that button_Click reads fresh settings.
                AudService.Instance.Audiometer.GetMeasurementSettings(out measurementSettings);
                ViewModel.MeasurementSettings = measurementSettings;
            }
        }

        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            // The settings are stored in the view model first because the channel lookups below go
            // through ViewModel.
            ViewModel.MeasurementSettings = measSettings;

            Channel stimulusChannel = ViewModel.GetStimulusChannel(measSettings);
            Channel maskingChannel = ViewModel.GetMaskingChannel(measSettings);

            // isBinauralValid records whether Stereo routing on Ch1 is valid under these settings.
            isBinauralValid = MeasCondHelper.IsRoutingValid(measSettings, EarStates.Stereo, Channel.Ch1);

            // update ear panel
            EarStates side = MeasCondHelper.GetSide(measSettings.MeasCond);
            // The ear panel gets the side together with the cycle and binaural options from
            // PanelSetup, so a setup change shows here only on the next call.
            earPanel.UpdateStimulusRouting(side, PanelSetup.CycleRouting, PanelSetup.SelectableBinaural);
            
            // update stimulus transducer
            TransducerSelection transducerSelection =
                MeasurementSettingsHelper.GetValueTransducer(measSettings, stimulusChannel);
            stimulusTransducerPanel.UpdateTransducer(transducerSelection,
                MeasCondHelper.GetCondition(measSettings.MeasCond, stimulusChannel));

            // update masking transducer
            TransducerSelection maskingTransducerSelection =
                MeasurementSettingsHelper.GetValueTransducer(measSettings, maskingChannel);
            bool isMaskingOn = MeasurementSettingsHelper.IsMaskingOn(measSettings, maskingChannel);
            maskingSelectionPanel.UpdateButtons(maskingTransducerSelection, isMaskingOn);

            // update signal types
            bool cycleSignalType = (PanelSetup.CycleSignalType || ViewModel.IsMultiSpeaker);
            Signal signal = MeasurementSettingsHelper.GetValueSignal(measSettings, stimulusChannel);
            Signal maskingSignal = MeasurementSettingsHelper.GetValueSignal(measSettings, maskingChannel);
            signalSelectionPanel.UpdateButtons(signal, maskingSignal, PanelSetup.SelectableSignalTypes,
                cycleSignalType, ViewModel.IsMultiSpeaker);

            // update tests
            ToggleButton testButton;
            // The checked button is chosen before anything is hidden, so an unknown test type
            // throws ArgumentOutOfRangeException with the test area still untouched.
            switch (measSettings.MeasCond.ToneMeasurementType)
            {
                case ToneMeasurementType.Threshold:
                    testButton = PanelSetup.CycleTests
                        ? buttonThr
                        : buttonThreshold;
                    break;
                case ToneMeasurementType.Mcl:
                    testButton = buttonMcl;
                    break;
                case ToneMeasurementType.Ucl:
                    testButton = buttonUcl;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Every test element is collapsed and reset to medium width first. The branches below
            // then show only what the current setup allows.
            buttonThr.Visibility = buttonMcl.Visibility = buttonUcl.Visibility = Visibility.Collapsed;
            stackPanelThreshold.Visibility = Visibility.Collapsed;
            buttonMcl.Width = buttonUcl.Width = (double)Resources["MediumButtonSize"];

            // In cycling mode only the current test's button is shown. It stays unchecked and sits
            // in a transparent, marginless border.
            if (PanelSetup.CycleTests)
            {
                // this is having only one button and checkbox for threshold tests
                testButton.Visibility = Visibility.Visible;
                testButton.IsChecked = false;
                borderTestSelection.Background = Brushes.Transparent;
                borderTestSelection.Margin = new Thickness(0);
                stackPanelMclUcl.Margin = new Thickness(0);
                stackPanelMclUcl.Visibility = Visibility.Visible;
            }
            else
            {
                buttonThreshold.IsChecked = buttonThr.IsChecked = buttonMcl.IsChecked = buttonUcl.IsChecked = false;
                // Each selectable test shows its element, and Threshold shows the whole threshold
                // stack panel. An entry outside the three known types throws midway and leaves the
                // visibilities partly set.
                foreach (var test in PanelSetup.SelectableToneTests)
                {
                    switch (test)
                    {
                        case ToneMeasurementType.Threshold:
                            stackPanelThreshold.Visibility = Visibility.Visible;
                            break;
                        case ToneMeasurementType.Mcl:
                            buttonMcl.Visibility = Visibility.Visible;
                            break;
                        case ToneMeasurementType.Ucl:
                            buttonUcl.Visibility = Visibility.Visible;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }

                // The Mcl/Ucl panel is hidden when neither test is selectable. When only one is
                // selectable, that button takes the large width. Example: SelectableToneTests
                // {Threshold, Ucl} leaves buttonMcl collapsed and buttonUcl large.
                if ((!PanelSetup.SelectableToneTests.Contains(ToneMeasurementType.Mcl)) &
                    (!PanelSetup.SelectableToneTests.Contains(ToneMeasurementType.Ucl)))
                {
                    stackPanelMclUcl.Visibility = Visibility.Collapsed;
                }
                else
                {
                    stackPanelMclUcl.Visibility = Visibility.Visible;
                    if (!PanelSetup.SelectableToneTests.Contains(ToneMeasurementType.Mcl))
                        buttonUcl.Width = (double)Resources["LargeButtonSize"];
                    if (!PanelSetup.SelectableToneTests.Contains(ToneMeasurementType.Ucl))
                        buttonMcl.Width = (double)Resources["LargeButtonSize"];
                }

                // In the selectable-tests mode the current test's button is checked and the
                // selection border is highlighted with full margins.
                testButton.IsChecked = true;
                borderTestSelection.Background = Brushes.LightSteelBlue;
                borderTestSelection.Margin = (Thickness)Resources["MarginFull"];
                stackPanelMclUcl.Margin = (Thickness)Resources["MarginNotBelow"];
            }

            // Talk forward mirrors the InterCom state from the settings, not the button's own
            // toggle.
            testSelectorPanel.buttonTalkForward.IsChecked = measSettings.InterCom.TalkForwardOn;
        }

        /// <summary>
        /// Updates the ear and multi-speaker panels at once. Visibility and width of the test
        /// buttons change only on the next UpdateControl call with measurement settings.
        /// </summary>
        public override void UpdateControl(IConfiguration configParam)
        {
            earPanel.UpdateControl(configParam);
            multiSpeakerPanel.UpdateControl(configParam);
            // The PanelSetup field, which UpdateControl reads, and the view model both get the
            // new ToneSetup.
            PanelSetup = configParam.PluginConfiguration.EasyControlPanelsSetup.ToneSetup;
            PanelSetup.FillEmptyLists();
            ViewModel.PanelSetup = PanelSetup;
        }

        public override void HandleNotification(NotificationId notificationId)
        {
            // Only three notifications are handled. A stopped measurement goes to the base class,
            // the dialog notifications drive the selector button, and any other notification is
            // ignored without reaching the base.
            switch (notificationId)
            {
                case NotificationId.AudiometerMeasurementStopped:
                    base.HandleNotification(notificationId);
                    break;
                case NotificationId.DialogOpened:
                    testSelectorPanel.buttonTestSelector.IsChecked = true;
                    break;
                case NotificationId.DialogClosed:
                    testSelectorPanel.buttonTestSelector.IsChecked = false;
                    break;
            }
        }
        #endregion
    }
}
