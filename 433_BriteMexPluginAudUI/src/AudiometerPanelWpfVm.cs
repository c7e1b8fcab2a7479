/*
 * Holds the state behind an audiometer panel view and turns the panel's WPF commands into events
 * for the code that drives the test. One instance serves every test mode. The SetIs...ToTrue calls
 * choose the mode flags, and PossiblySetConfiguration then hooks the matching settings and applies
 * them. Later calls such as SetChannelInfo, Stimulus, SetSymbols and SetSpecialText push display
 * state in, while user gestures arrive through the bound ICommand properties and leave through
 * private events that callers join with the Add...Listener methods. The frequency spinner keeps
 * stepping while the left button is held, driven by a pair of spin timers that are swapped out as
 * the repeat advances.
 */
using Suite = BriteMex; // the old root name of these namespaces
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using NorsaVel.CommonControls.ButtonSpinner;
using NorsaVel.WpfMvvm;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.UI.AudiometerPanel;
using BriteMex.Plugin.Aud.Logic;
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;
using Image = System.Drawing.Image;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;

namespace BriteMex.Plugin.Aud.UI
{
    // The WPF command and visibility: BriteMex.Plugin.ICommand and .Visibility (an outer namespace) would be found first.
    using ICommand = System.Windows.Input.ICommand;
    using Visibility = System.Windows.Visibility;

    /// <summary>
    /// One instance implements every panel interface listed, so the same object is handed out under
    /// each interface. Most behaviour branches on the mode flags rather than on the interface a
    /// member is called through, so the flags decide which members actually do anything.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal sealed class AudiometerPanelWpfVm : ViewModelBase, IAudiometerPanelTone, IAudiometerPanel,
                                                 IAudiometerPanelSpeech, IAudiometerPanelQuickSIN,
                                                 IAudiometerPanelLipRead, IAudiometerPanelTinnitus,
                                                 IAudiometerPanelSISI, IAudiometerPanelABLB,
                                                 IAudiometerPanelDLI, IAudiometerPanelMLD,
                                                 IAudiometerPanelWheelOver
    {
        /// <summary>
        /// Mode flags. They start false, and the SetIs...ToTrue methods only ever set them to true,
        /// so a chosen mode stays for the life of the instance. SetIsTinnitusToTrue also sets
        /// _isTone and SetIsMldToTrue also sets _isMads, so every tone branch runs for tinnitus and
        /// every _isMads branch runs for MLD.
        /// </summary>
        private bool _isTone;
        private bool _isSpeech;
        private bool _isTinnitus;
        private bool _isMads;
        private bool _isMld;
        /// <summary>
        /// Null until PossiblySetConfiguration runs. PossiblyUpdateFromConfiguration, IsManualEntry
        /// and PatientResponse test for null. UpdateMaskButtonLabel, HideMaskingInTinnitus (in
        /// tinnitus mode), ShouldWeShowVuMeter, GetLabelSide and IsTinnitusMasking read it directly
        /// and expect it to be set.
        /// </summary>
        private Data.Configuration.IConfiguration _config;
        /// <summary>
        /// Auto-repeat timers for the frequency spinner, one per direction. They are replaced
        /// rather than restarted: DisposeTimer puts back a fresh first-generation timer, and
        /// PossiblyCreateGeneration2Timer swaps in a started second-generation one.
        /// </summary>
        private WpfSpinButtonTimer _increaseTimer;
        private WpfSpinButtonTimer _decreaseTimer;
        /// <summary>
        /// Last reason passed to SetSpecialText; GetReasonForSpecialText returns it unchanged.
        /// </summary>
        private ReasonForSpecialText _reasonForSpecialText;
        /// <summary>
        /// Last value written to ControlsVisible. SetChannelInfo and the TwoChannels setter reuse
        /// it because both recompute visibility without a new ControlsVisible write.
        /// </summary>
        private bool _controlsVisible;
        /// <summary>
        /// Built once in the constructor around FrequencyVm. Depending on the mode it receives the
        /// responder selection, the responder states, the configuration or the channel routing.
        /// </summary>
        private readonly PatientResponseGradientUpdater _prUpdater;
        private bool _twoChannels;
        /// <summary>
        /// Pieces of the speech status label. SpeechScore, SpeechWordsScore and
        /// VisibleSpeechWordsScore each store a piece and rebuild the label. SpeechCount only
        /// stores, so a new count appears at the next rebuild.
        /// </summary>
        private string _score;
        private string _speechCount;
        private bool _isWordsScoreVisible;
        private string _wordsScore;
        /// <summary>
        /// Speech method copied from configuration by PossiblyUpdateFromConfiguration; until then
        /// it holds the enum's default value. It decides whether the status label shows only the
        /// count.
        /// </summary>
        private SpeechPointMethod _method;
        /// <summary>
        /// QuickSin counters behind the word and list texts. Their setters ignore unchanged values
        /// and rebuild only the text that depends on the changed value.
        /// </summary>
        private int _numberOfQuickSinWordsCurrentlyScored;
        private int _totalNumberOfScorableQuickSinWords;
        private int _currentQuickSinListIndex;
        private int _totalNumberOfQuickSinLists;
        /// <summary>
        /// Lip-read counters. They are kept here so that each call to the score panel can pass both
        /// the current count and the total.
        /// </summary>
        private int _numberOfLipReadWordsCurrentlyScored;
        private int _totalNumberOfScorableLipReadWords;
        private int _lipReadScorePercentage;
        /// <summary>
        /// Prefix of the QuickSin list text. For list 2 of 5 the text is this prefix, then 2, the
        /// slash resource and 5.
        /// </summary>
        private readonly string _listPrefix = AudStringResources.List + AudStringResources.Space;

        /// <summary>
        /// Every event starts with an empty delegate, so it can be raised without a null check, and
        /// with no listeners it does nothing. Removing listeners never removes the empty delegate.
        /// For the spin events, the bool in the args is true only for steps fired by the frequency
        /// auto-repeat timer.
        /// </summary>
        private event EventHandler<Suite.Plugin.EventArgs<bool>> LeftUpDownIncreased = delegate { };
        private event EventHandler<Suite.Plugin.EventArgs<bool>> LeftUpDownDecreased = delegate { };
        private event EventHandler<Suite.Plugin.EventArgs<bool>> RightUpDownIncreased = delegate { };
        private event EventHandler<Suite.Plugin.EventArgs<bool>> RightUpDownDecreased = delegate { };
        private event EventHandler<Suite.Plugin.EventArgs<bool>> FrequencyUpDownIncreased = delegate { };
        private event EventHandler<Suite.Plugin.EventArgs<bool>> FrequencyUpDownDecreased = delegate { };
        /// <summary>
        /// Button events use the WinForms handler type. The command methods build a WinForms
        /// MouseEventArgs from the WPF mouse event, or pass null for the stimulus on/off buttons.
        /// </summary>
        private event System.Windows.Forms.MouseEventHandler StimulateOnButtonChannel1 = delegate { };
        private event System.Windows.Forms.MouseEventHandler StimulateOffButtonChannel1 = delegate { };
        private event System.Windows.Forms.MouseEventHandler StimulateOnButtonChannel2 = delegate { };
        private event System.Windows.Forms.MouseEventHandler StimulateOffButtonChannel2 = delegate { };
        /// <summary>
        /// Hover and leave of the two stimulus buttons; these are always raised with null args.
        /// </summary>
        private event EventHandler StimulateHoverChannel1 = delegate { };
        private event EventHandler StimulateLeaveChannel1 = delegate { };
        private event EventHandler StimulateHoverChannel2 = delegate { };
        private event EventHandler StimulateLeaveChannel2 = delegate { };
        /// <summary>
        /// The speech and speech-masking events pass the WPF routed args on as plain EventArgs.
        /// MaskingMouseEventHandler instead receives converted mouse args from the tone masking
        /// command.
        /// </summary>
        private event EventHandler SpeechStimulusEventHandler = delegate { };
        private event EventHandler SpeechStoreEventHandler = delegate { };
        private event System.Windows.Forms.MouseEventHandler MaskingMouseEventHandler = delegate { };
        private event EventHandler MaskingEventHandler = delegate { };
        /// <summary>
        /// Channel-1 store has two events. StoreChannel1 is raised with empty args in _isMads mode,
        /// and StoreChannel1Mouse is raised with converted mouse args in every other mode.
        /// PostStore is shared by the releases of both store buttons.
        /// </summary>
        private event System.Windows.Forms.MouseEventHandler StoreChannel1Mouse = delegate { };
        private event EventHandler StoreChannel1 = delegate { };
        private event System.Windows.Forms.MouseEventHandler StoreChannel2Mouse = delegate { };
        private event System.Windows.Forms.MouseEventHandler PostStore = delegate { };
        /// <summary>
        /// Raised by the octave commands with EventArgs.Empty.
        /// </summary>
        private event EventHandler Increase1OctaveEventHandler = delegate { };
        private event EventHandler Decrease1OctaveEventHandler = delegate { };

        /// <summary>
        /// Creates the child view models and binds every command to its execute method. _config is
        /// still null here, so nothing in the constructor reads configuration.
        /// </summary>
        public AudiometerPanelWpfVm()
        {
            // The true flag makes a first-generation timer. PossiblyCreateGeneration2Timer checks
            // IsGeneration1 to decide whether to swap in a second-generation one.
            _increaseTimer = new WpfSpinButtonTimer(true, HandleTimerTick, SpinDirection.Increase);
            _decreaseTimer = new WpfSpinButtonTimer(true, HandleTimerTick, SpinDirection.Decrease);

            RightGradientVm = new GradientControlWpfVm(Channel.Right);
            LeftGradientVm = new GradientControlWpfVm(Channel.Left);
            FrequencyVm = new FrequencyControlWpfVm();
            // Must come after the FrequencyVm assignment, because the updater is given the
            // frequency view model as read back through that property.
            _prUpdater = new PatientResponseGradientUpdater(FrequencyVm);
            RightIntensityVm = new IntensityControlWpfVm("rightSide");
            LeftIntensityVm = new IntensityControlWpfVm("leftSide");

            QuickSinVm = new QuickSinScorePanelVm();
            LipReadVm = new LipReadScorePanelVm();

            // Each command is built around one execute method below; the generic parameter types
            // show what the view must supply (spin args or routed event args).
            LeftSpinCommand = new DelegateCommand<SpinEventArgs>(LeftSpinCommandExecute);
            RightSpinCommand = new DelegateCommand<SpinEventArgs>(RightSpinCommandExecute);
            FrequencySpinCommand = new DelegateCommand<SpinEventArgs>(FrequencySpinCommandExecute);
            Channel1StoreCommand = new DelegateCommand<RoutedEventArgs>(Channel1StoreCommandExecute);
            Channel2StoreCommand = new DelegateCommand<RoutedEventArgs>(Channel2StoreCommandExecute);
            PostStoreCommand = new DelegateCommand<RoutedEventArgs>(PostStoreCommandExecute);
            StimulusOnChannel1Command = new DelegateCommand(StimulusOnChannel1CommandExecute);
            StimulusOffChannel1Command = new DelegateCommand(StimulusOffChannel1CommandExecute);
            StimulusOnChannel2Command = new DelegateCommand(StimulusOnChannel2CommandExecute);
            StimulusOffChannel2Command = new DelegateCommand(StimulusOffChannel2CommandExecute);
            StimulusHoverChannel1Command = new DelegateCommand(StimulusHoverChannel1CommandExecute);
            StimulusLeaveChannel1Command = new DelegateCommand(StimulusLeaveChannel1CommandExecute);
            StimulusHoverChannel2Command = new DelegateCommand(StimulusHoverChannel2CommandExecute);
            StimulusLeaveChannel2Command = new DelegateCommand(StimulusLeaveChannel2CommandExecute);
            ToneMaskingCommand = new DelegateCommand<RoutedEventArgs>(ToneMaskingCommandExecute);
            SpeechMaskingCommand = new DelegateCommand<RoutedEventArgs>(SpeechMaskingCommandExecute);
            SpeechStimulusCommand = new DelegateCommand<RoutedEventArgs>(SpeechStimulusCommandExecute);
            SpeechStoreCommand = new DelegateCommand<RoutedEventArgs>(SpeechStoreCommandExecute);
            Increase1OctaveCommand = new DelegateCommand(Increase1OctaveCommandExecute);
            Decrease1OctaveCommand = new DelegateCommand(Decrease1OctaveCommandExecute);

            // Defaults before any mode is chosen: measurement-condition texts and outer labels
            // shown, QuickSin counter collapsed, buttons allowed. Tinnitus mode later overrides
            // the text flags per side.
            ShowLeftMeasCondText = ShowRightMeasCondText = true;
            ShowLeftMostLabelText = ShowRightMostLabelText = true;
            ShowQuickSinCounter = false;
            NeverShowAnyButtons = false;
        }

        /// <summary>
        /// Marks tone mode and reapplies configuration. Before PossiblySetConfiguration the reapply
        /// returns at once, so only the flag changes.
        /// </summary>
        public void SetIsToneToTrue()
        {
            _isTone = true;
            PossiblyUpdateFromConfiguration();
        }

        /// <summary>
        /// Shows both octave buttons and then enters tone mode, so tinnitus runs every tone branch
        /// as well as its own.
        /// </summary>
        public void SetIsTinnitusToTrue()
        {
            _isTinnitus = true;
            ShowIncrease1OctaveButton = ShowDecrease1OctaveButton = true;
            SetIsToneToTrue();
        }

        /// <summary>
        /// The chained assignment sets the tall panel, the VU meter row, the speech status label
        /// and the speech flag all to true.
        /// </summary>
        public void SetIsSpeechToTrue()
        {
            UseTallPanel = AreVuMetersHiddenOrVisible = ShowSpeechStatusLabel = _isSpeech = true;
            PossiblyUpdateFromConfiguration();
        }

        /// <summary>
        /// Sets no mode flag, so the tone, speech and _isMads branches stay off. The counter texts
        /// are built from the current fields before the counter is shown; with nothing set yet,
        /// both read zero over zero.
        /// </summary>
        public void SetIsQuickSinToTrue()
        {
            ShowLeftVuMeter = ShowRightVuMeter = AreVuMetersHiddenOrVisible = UseTallPanel = true;
            PossiblyUpdateFromConfiguration();
            UpdateQuickSinWordText();
            UpdateQuickSinListText();
            ShowQuickSinCounter = true;
        }

        /// <summary>
        /// Like QuickSin, this sets no mode flag. It turns off every button through
        /// NeverShowAnyButtons and shows the lip-read counter.
        /// </summary>
        public void SetIsLipReadToTrue()
        {
            ShowLeftVuMeter = ShowRightVuMeter = AreVuMetersHiddenOrVisible = UseTallPanel = true;
            PossiblyUpdateFromConfiguration();
            NeverShowAnyButtons = true;
            ShowLipReadCounter = true;
        }

        public void SetIsMadsToTrue()
        {
            _isMads = true;
            PossiblyUpdateFromConfiguration();
        }

        /// <summary>
        /// Entering _isMads first already reapplies configuration. The MLD flag is read only by
        /// Channel2StoreCommandExecute.
        /// </summary>
        public void SetIsMldToTrue()
        {
            SetIsMadsToTrue();
            _isMld = true;
        }

        public bool UseTallPanel
        {
            get { return GetValue<bool>("UseTallPanel"); }
            private set { SetValue("UseTallPanel", value); }
        }

        public bool AreVuMetersHiddenOrVisible
        {
            get { return GetValue<bool>("AreVuMetersHiddenOrVisible"); }
            private set { SetValue("AreVuMetersHiddenOrVisible", value); }
        }

        /// <summary>
        /// Call this after the mode setters. The settings-change subscription is chosen from
        /// _isTone or _isSpeech as they are at this moment: tone wins when both are set, and with
        /// neither flag nothing is subscribed. Each call subscribes on the configuration passed in.
        /// The configuration is then applied and the masking label derived, and the method returns
        /// true in every case.
        /// </summary>
        public bool PossiblySetConfiguration(Data.Configuration.IConfiguration config)
        {
            _config = config;
            if (_isTone)
            {
                _config.ToneMeasurementSettings.IdentifiedOptionChanged += ToneMeasurementSettings_IdentifiedOptionChanged;
            }
            else if (_isSpeech)
            {
                _config.SpeechMeasurementSettings.IdentifiedOptionChanged += SpeechMeasurementSettings_IdentifiedOptionChanged;
            }
            PossiblyUpdateFromConfiguration();
            UpdateMaskButtonLabel();
            return true;
        }

        /// <summary>
        /// Only a change of the channel-2 signal can change the masking label, so every other
        /// notification is ignored.
        /// </summary>
        private void ToneMeasurementSettings_IdentifiedOptionChanged(object sender, Suite.Plugin.EventArgs<AudNotificationID> e)
        {
            if (e.Value == AudNotificationID.Channel2Signal)
            {
                UpdateMaskButtonLabel();
            }
        }

        /// <summary>
        /// Same filter as the tone handler, but for the speech channel-2 signal.
        /// </summary>
        private void SpeechMeasurementSettings_IdentifiedOptionChanged(object sender, Suite.Plugin.EventArgs<AudNotificationID> e)
        {
            if (e.Value == AudNotificationID.SpeechChannel2Signal)
            {
                UpdateMaskButtonLabel();
            }
        }

        /// <summary>
        /// Labels the channel-2 button from channel 2's signal. In tone mode, bone conduction or
        /// no-noise bone conduction gives the short masking text, and any other signal gives the
        /// short stimulus-2 text. Speech mode treats SpeechBC and SpeechBCFW the same way. Tone is
        /// checked first and returns; with neither flag set, the label keeps its last value.
        /// Requires _config.
        /// </summary>
        private void UpdateMaskButtonLabel()
        {
            if (_isTone)
            {
                MaskingButtonLabel = _config.ToneMeasurementSettings.Channel2.Signal == Signal.BoneConduction ||
                                               _config.ToneMeasurementSettings.Channel2.Signal == Signal.NoNoiseBoneConduction
                                         ? WpfStringResource.strMaskingShort
                                         : WpfStringResource.strStimulus2Short;

                return;
            }
            if (_isSpeech)
            {
                MaskingButtonLabel = _config.SpeechMeasurementSettings.Channel2.Signal == Signal.SpeechBC ||
                                               _config.SpeechMeasurementSettings.Channel2.Signal == Signal.SpeechBCFW
                                         ? WpfStringResource.strMaskingShort
                                         : WpfStringResource.strStimulus2Short;

            }
        }

        public string MaskingButtonLabel
        {
            get { return GetValue<string>("MaskingButtonLabel"); }
            private set { SetValue("MaskingButtonLabel", value); }
        }

        /// <summary>
        /// Reapplies configuration to the panel and returns false only when none has been set yet.
        /// Symbols and gradients follow manual entry, except in tinnitus, where symbols are always
        /// hidden and HideMaskingInTinnitus then sets the gradients per side. Tone mode copies the
        /// silent-mode option and the responder selection. _isMads also refreshes the responder
        /// gradient from configuration. The speech method is copied in every mode.
        /// </summary>
        public bool PossiblyUpdateFromConfiguration()
        {
            if (_config == null)
            {
                return false;
            }
            if (_isTinnitus)
            {
                // Gradient visibility is left to HideMaskingInTinnitus, which runs next.
                ShowLeftSymbol = ShowRightSymbol = false;
            }
            else
            {
                // Example: ManualEntry true hides both symbols and both gradients; false shows all
                // four.
                ShowLeftSymbol = ShowRightSymbol = LeftGradientVm.IsVisible = RightGradientVm.IsVisible =
                    !_config.GeneralMeasurementSettings.ManualEntry;
            }
            
            // Runs after the general gradient assignment, so in tinnitus its per-side values are
            // the ones that remain.
            HideMaskingInTinnitus();

            if (_isTone)
            {
                LeftEnableSilentMode = RightEnableSilentMode = _config.GeneralViewOptions.OnScreenControls.ShowSilenceMode;
                _prUpdater.SetResponderSelection(_config.PluginConfiguration.AdvancedTransducerSetup.PatientResponder);
            }

            if (_isMads)
            {
                _prUpdater.SetResponderSelection(_config.PluginConfiguration.AdvancedTransducerSetup.PatientResponder);
                _prUpdater.Update(_config);
            }


            // Read in every mode, so the speech label formatting never has to reach into
            // configuration itself.
            _method = _config.SpeechMeasurementSettings.Method;

            return true;
        }

        /// <summary>
        /// In tinnitus, only the stimulus side is shown and editable; the other side carries the
        /// masking and is hidden. Example: PlaceStimulusToLeft true shows the left gradient, left
        /// texts and left spinner and unlocks the left intensity. The right gradient and texts are
        /// hidden, the right intensity is locked and the right spinner is hidden. Outside tinnitus
        /// the method returns without touching anything.
        /// </summary>
        private void HideMaskingInTinnitus()
        {
            if (!_isTinnitus)
            {
                return;
            }
            RightGradientVm.IsVisible = ShowRightMeasCondText = ShowRightMostLabelText = !_config.PlaceStimulusToLeft;
            LeftGradientVm.IsVisible = ShowLeftMeasCondText = ShowLeftMostLabelText = _config.PlaceStimulusToLeft;
            IntensityControlWpfVm intensityVmToShow = _config.PlaceStimulusToLeft ? LeftIntensityVm : RightIntensityVm;
            IntensityControlWpfVm intensityVmToHide = _config.PlaceStimulusToLeft ? RightIntensityVm : LeftIntensityVm;
            intensityVmToShow.Unlock();
            intensityVmToHide.Lock();
            // Spinners also need on-screen controls enabled in configuration. The property setter
            // additionally hides them while special text is shown.
            IsRightSpinUpDownVisible = _config.GeneralViewOptions.OnScreenControls.ShowOnScreenControls && !_config.PlaceStimulusToLeft;
            IsLeftSpinUpDownVisible = _config.GeneralViewOptions.OnScreenControls.ShowOnScreenControls && _config.PlaceStimulusToLeft;
        }

        public BinauralMode BinauralMode
        {
            get
            {
                return BinauralMode.DichoticBinaural;
            }
            set
            {
            }
        }

        /// <summary>
        /// Tick handler for the frequency auto-repeat. It acts only in tone mode, which includes
        /// tinnitus. The left mouse button is polled at each tick; once it is released, the timer
        /// is replaced and the repeat ends. Otherwise one frequency step is raised, flagged true so
        /// listeners can tell it apart from the first step.
        /// </summary>
        private void HandleTimerTick(object sender, EventArgs eventArgs)
        {
            if (!_isTone)
            {
                return;
            }
            WpfSpinButtonTimer timer = sender as WpfSpinButtonTimer;
            if (timer == null)
            {
                return;
            }
            // Mouse.LeftButton reads the current button state, so a release anywhere stops the
            // repeat, even if the spinner never saw the mouse-up.
            if (Mouse.LeftButton == MouseButtonState.Released)
            {
                DisposeTimer(timer.Direction);
                return;
            }
            // If a listener throws, the exception is swallowed and the repeat stops the same way
            // as on release, so the timer does not keep raising into the failing listener.
            try
            {
                FireFrequencyEvent(timer.Direction, true);
            }
            catch (Exception)
            {
                DisposeTimer(timer.Direction);
                return;
            }
            // Reached only after a step was raised without an exception.
            PossiblyCreateGeneration2Timer(timer);
        }

        /// <summary>
        /// Disposes the timer for the given direction and puts a new, unstarted first-generation
        /// timer in its place, so the next press starts the repeat from the first generation again.
        /// Directions other than Increase and Decrease change nothing.
        /// </summary>
        private void DisposeTimer(SpinDirection direction)
        {
            switch (direction)
            {
                case SpinDirection.Increase:
                    _increaseTimer.Dispose();
                    _increaseTimer = new WpfSpinButtonTimer(true, HandleTimerTick, SpinDirection.Increase);
                    break;
                case SpinDirection.Decrease:
                    _decreaseTimer.Dispose();
                    _decreaseTimer = new WpfSpinButtonTimer(true, HandleTimerTick, SpinDirection.Decrease);
                    break;
            }
        }

        /// <summary>
        /// A first-generation timer that has ticked is replaced by a started second-generation
        /// timer for the same direction. Second-generation timers keep ticking until the button is
        /// released or a listener throws. Any direction other than Increase is handled as Decrease
        /// here.
        /// </summary>
        private void PossiblyCreateGeneration2Timer(WpfSpinButtonTimer timer)
        {
            if (!timer.IsGeneration1)
            {
                return;
            }
            SpinDirection direction = timer.Direction;
            if (direction == SpinDirection.Increase)
            {
                _increaseTimer.Dispose();
                _increaseTimer = new WpfSpinButtonTimer(false, HandleTimerTick, direction);
                _increaseTimer.Start();
            }
            else
            {
                _decreaseTimer.Dispose();
                _decreaseTimer = new WpfSpinButtonTimer(false, HandleTimerTick, direction);
                _decreaseTimer.Start();
            }
        }

        /// <summary>
        /// Pushes one side's intensity text, masking state and ear routing into the panel. An empty
        /// intensity string hides that side's spinner, and in speech mode the side's VU meter
        /// follows ShouldWeShowVuMeter. The routing then goes to the responder updater and to the
        /// gradient colour. Tinnitus masking is reapplied last so its hidden side stays hidden
        /// after this update.
        /// </summary>
        public void SetChannelInfo(RightLeft rightOrLeft, string intensity, EarStates routing, bool masking)
        {
            switch (rightOrLeft)
            {
                case RightLeft.Right:
                    RightIntensityVm.SetTexts(intensity, masking);
                    // The test compares with String.Empty, so a null intensity counts as present
                    // here, while ShouldWeShowVuMeter treats null as absent.
                    IsRightSpinUpDownVisible = intensity != String.Empty && _controlsVisible;
                    if (_isSpeech)
                    {
                        ShowRightVuMeter = ShouldWeShowVuMeter(intensity);
                    }
                    break;
                case RightLeft.Left:
                    LeftIntensityVm.SetTexts(intensity, masking);
                    IsLeftSpinUpDownVisible = intensity != String.Empty && _controlsVisible;
                    if (_isSpeech)
                    {
                        ShowLeftVuMeter = ShouldWeShowVuMeter(intensity);
                    }
                    break;
            }
            // The gradient colour is set after SetTexts, so it uses the intensity view model's
            // visibility as it stands after the new texts.
            SetRoutingOnPatientResponseGradientUpdater(rightOrLeft, routing);
            if (rightOrLeft == RightLeft.Left)
            {
                SetLeftGradientColor(routing);
            }
            else
            {
                SetRightGradientColor(routing);
            }
            // Runs last because the spinner visibility set above would otherwise override the
            // tinnitus per-side hiding.
            HideMaskingInTinnitus();
        }

        /// <summary>
        /// A meter shows only for a non-empty intensity while manual entry is off. Requires
        /// _config.
        /// </summary>
        private bool ShouldWeShowVuMeter(string intensity)
        {
            return !string.IsNullOrEmpty(intensity) && !_config.GeneralMeasurementSettings.ManualEntry;
        }

        public IntensityControlWpfVm LeftIntensityVm
        {
            get { return GetValue<IntensityControlWpfVm>("LeftIntensityVm"); }
            private set { SetValue("LeftIntensityVm", value); }
        }

        public IntensityControlWpfVm RightIntensityVm
        {
            get { return GetValue<IntensityControlWpfVm>("RightIntensityVm"); }
            private set { SetValue("RightIntensityVm", value); }
        }

        /// <summary>
        /// Any nonzero status shows that side's stimulus indicator, and zero hides it. The status
        /// itself is passed on unchanged.
        /// </summary>
        public void Stimulus(SoundStatus soundStatusLeft, SoundStatus soundStatusRight)
        {
            RightIntensityVm.ShowStimulus = (uint)soundStatusRight != 0;
            RightIntensityVm.TheSoundStatus = soundStatusRight;
            LeftIntensityVm.ShowStimulus = (uint)soundStatusLeft != 0;
            LeftIntensityVm.TheSoundStatus = soundStatusLeft;
        }

        public GradientControlWpfVm LeftGradientVm
        {
            get { return GetValue<GradientControlWpfVm>("LeftGradientVm"); }
            private set { SetValue("LeftGradientVm", value); }
        }

        /// <summary>
        /// Colours the left gradient from the routing and from whether the left intensity is
        /// currently visible.
        /// </summary>
        private void SetLeftGradientColor(EarStates routing)
        {
            Visibility visibility = LeftIntensityVm.TheVisibility;
            bool isIntensityVisible = visibility == Visibility.Visible;
            LeftGradientVm.SetColor(routing, isIntensityVisible, Channel.Left);
        }

        public GradientControlWpfVm RightGradientVm
        {
            get { return GetValue<GradientControlWpfVm>("RightGradientVm"); }
            private set { SetValue("RightGradientVm", value); }
        }

        /// <summary>
        /// Right-side counterpart of SetLeftGradientColor, reading the right intensity's
        /// visibility.
        /// </summary>
        private void SetRightGradientColor(EarStates routing)
        {
            Visibility visibility = RightIntensityVm.TheVisibility;
            bool isIntensityVisible = visibility == Visibility.Visible;
            RightGradientVm.SetColor(routing, isIntensityVisible, Channel.Right);
        }

        public IEmfSymbolVM LeftSymbol
        {
            get { return GetValue<IEmfSymbolVM>("LeftSymbol"); }
            set { SetValue("LeftSymbol", value); }
        }

        public Brush LeftSymbolBrush
        {
            get { return GetValue<Brush>("LeftSymbolBrush"); }
            set { SetValue("LeftSymbolBrush", value); }
        }

        public bool ShowLeftSymbol
        {
            get { return GetValue<bool>("ShowLeftSymbol"); }
            set { SetValue("ShowLeftSymbol", value); }
        }

        public IEmfSymbolVM RightSymbol
        {
            get { return GetValue<IEmfSymbolVM>("RightSymbol"); }
            set { SetValue("RightSymbol", value); }
        }

        public Brush RightSymbolBrush
        {
            get { return GetValue<Brush>("RightSymbolBrush"); }
            set { SetValue("RightSymbolBrush", value); }
        }

        public bool ShowRightSymbol
        {
            get { return GetValue<bool>("ShowRightSymbol"); }
            set { SetValue("ShowRightSymbol", value); }
        }

        /// <summary>
        /// Sets both side symbols and their brushes. Tinnitus mode returns at once, leaving the
        /// symbols hidden as PossiblyUpdateFromConfiguration set them. A null symbol hides its side
        /// and gets a black brush, and manual entry hides both sides even when symbols are given.
        /// </summary>
        public void SetSymbols(Image symbolLeft, Image symbolRight,
                               IEmfSymbolVM emfSymbolLeft, IEmfSymbolVM emfSymbolRight)
        {
            if (_isTinnitus)
            {
                return;
            }

            // IsManualEntry accepts a null configuration, so symbols can be shown before
            // PossiblySetConfiguration.
            bool isManualEntry = IsManualEntry();

            ShowLeftSymbol = !isManualEntry && emfSymbolLeft != null;
            ShowRightSymbol = !isManualEntry && emfSymbolRight != null;

            LeftSymbol = emfSymbolLeft;
            RightSymbol = emfSymbolRight;

            Color symbolLeftColor = emfSymbolLeft != null ? emfSymbolLeft.GetSymbolColor() : Colors.Black;
            LeftSymbolBrush = FclTypeConverter.GetMediaBrush(symbolLeftColor);

            Color symbolRightColor = emfSymbolRight != null ? emfSymbolRight.GetSymbolColor() : Colors.Black;
            RightSymbolBrush = FclTypeConverter.GetMediaBrush(symbolRightColor);
        }

        /// <summary>
        /// Without configuration this reports false, so manual entry counts as off.
        /// </summary>
        private bool IsManualEntry()
        {
            if (_config == null)
            {
                return false;
            }
            return _config.GeneralMeasurementSettings.ManualEntry;
        }

        /// <summary>
        /// Maps channel symbols to sides. Example: placement Right sends symbol1 to the right and
        /// symbol2 to the left, and Left does the opposite. Any other placement sets nothing.
        /// </summary>
        public void SetSymbols(RightLeft placement, Image symbol1, Image symbol2,
                               IEmfSymbolVM emfSymbol1, IEmfSymbolVM emfSymbol2)
        {
            switch (placement)
            {
                case RightLeft.Right:
                    SetSymbols(symbol2, symbol1, emfSymbol2, emfSymbol1);
                    break;
                case RightLeft.Left:
                    SetSymbols(symbol1, symbol2, emfSymbol1, emfSymbol2);
                    break;
            }
        }

        /// <summary>
        /// Passing nulls hides both symbols and sets black brushes; in tinnitus the call does
        /// nothing.
        /// </summary>
        public void HideSymbols()
        {
            SetSymbols(null, null, null, null);
        }

        /// <summary>
        /// Right goes to the right text; every other value goes to the left.
        /// </summary>
        public void MeasCond(string measCond, RightLeft side)
        {
            if (side == RightLeft.Right)
            {
                RightMeasCondText = measCond;
            }
            else
            {
                LeftMeasCondText = measCond;
            }
        }

        public string LeftMeasCondText
        {
            get { return GetValue<string>("LeftMeasCondText"); }
            private set { SetValue("LeftMeasCondText", value); }
        }

        public bool ShowLeftMeasCondText
        {
            get { return GetValue<bool>("ShowLeftMeasCondText"); }
            private set { SetValue("ShowLeftMeasCondText", value); }
        }

        public string RightMeasCondText
        {
            get { return GetValue<string>("RightMeasCondText"); }
            private set { SetValue("RightMeasCondText", value); }
        }

        public bool ShowRightMeasCondText
        {
            get { return GetValue<bool>("ShowRightMeasCondText"); }
            private set { SetValue("ShowRightMeasCondText", value); }
        }

        /// <summary>
        /// Works out which side carries the stimulus or the masking and writes the label there.
        /// Example: with PlaceStimulusToLeft true, Stimulus goes to the left label and Masking to
        /// the right.
        /// </summary>
        public void SetLabelText(StimulusMasking sm, string text)
        {
            RightLeft where = GetLabelSide(sm);
            SetLabelText(where, text);
        }

        /// <summary>
        /// Values other than Right and Left change nothing.
        /// </summary>
        public void SetLabelText(RightLeft rl, string text)
        {
            switch (rl)
            {
                case RightLeft.Right:
                    RightMostLabelText = text;
                    break;
                case RightLeft.Left:
                    LeftMostLabelText = text;
                    break;
            }
        }

        /// <summary>
        /// Masking always takes the side opposite the stimulus. Other values throw, and _config
        /// must be set.
        /// </summary>
        private RightLeft GetLabelSide(StimulusMasking sm)
        {
            switch (sm)
            {
                case StimulusMasking.Stimulus:
                    return _config.PlaceStimulusToLeft ? RightLeft.Left : RightLeft.Right;

                case StimulusMasking.Masking:
                    return _config.PlaceStimulusToLeft ? RightLeft.Right : RightLeft.Left;

                default:
                    throw new ArgumentOutOfRangeException("sm", sm, null);
            }
        }

        public string LeftMostLabelText
        {
            get { return GetValue<string>("LeftMostLabelText"); }
            private set { SetValue("LeftMostLabelText", value); }
        }

        public bool ShowLeftMostLabelText
        {
            get { return GetValue<bool>("ShowLeftMostLabelText"); }
            private set { SetValue("ShowLeftMostLabelText", value); }
        }

        public string RightMostLabelText
        {
            get { return GetValue<string>("RightMostLabelText"); }
            private set { SetValue("RightMostLabelText", value); }
        }

        public bool ShowRightMostLabelText
        {
            get { return GetValue<bool>("ShowRightMostLabelText"); }
            private set { SetValue("ShowRightMostLabelText", value); }
        }

        /// <summary>
        /// Set true only by SetIsLipReadToTrue and never reset in this class.
        /// </summary>
        public bool NeverShowAnyButtons
        {
            get { return GetValue<bool>("NeverShowAnyButtons"); }
            private set { SetValue("NeverShowAnyButtons", value); }
        }

        /// <summary>
        /// The channel and speech button flags below are written only by UpdateButtonsVisibility,
        /// ResetButtonPresentation and the _isMads branch of SetButtonVisibility.
        /// </summary>
        public bool IsChannel1PresentButtonVisible
        {
            get
            {
                return GetValue<bool>("IsChannel1PresentButtonVisible");
            }
            private set
            {
                SetValue("IsChannel1PresentButtonVisible", value);
            }
        }

        public bool IsChannel1StoreButtonVisible
        {
            get
            {
                return GetValue<bool>("IsChannel1StoreButtonVisible");
            }
            private set
            {
                SetValue("IsChannel1StoreButtonVisible", value);
            }
        }

        public bool IsChannel2PresentButtonVisible
        {
            get
            {
                return GetValue<bool>("IsChannel2PresentButtonVisible");
            }
            private set
            {
                SetValue("IsChannel2PresentButtonVisible", value);
            }
        }

        public bool IsChannel2StoreButtonVisible
        {
            get
            {
                return GetValue<bool>("IsChannel2StoreButtonVisible");
            }
            private set
            {
                SetValue("IsChannel2StoreButtonVisible", value);
            }
        }

        public bool IsToneMaskingButtonVisible
        {
            get
            {
                return GetValue<bool>("IsToneMaskingButtonVisible");
            }
            private set
            {
                SetValue("IsToneMaskingButtonVisible", value);
            }
        }

        public bool IsSpeechMaskingButtonVisible
        {
            get
            {
                return GetValue<bool>("IsSpeechMaskingButtonVisible");
            }
            private set
            {
                SetValue("IsSpeechMaskingButtonVisible", value);
            }
        }

        public bool IsSpeechStimulusButtonVisible
        {
            get
            {
                return GetValue<bool>("IsSpeechStimulusButtonVisible");
            }
            private set
            {
                SetValue("IsSpeechStimulusButtonVisible", value);
            }
        }

        public bool IsSpeechStoreButtonVisible
        {
            get
            {
                return GetValue<bool>("IsSpeechStoreButtonVisible");
            }
            private set
            {
                SetValue("IsSpeechStoreButtonVisible", value);
            }
        }

        /// <summary>
        /// The single-button flags are true after every reset and become false only for a
        /// two-channel Ciuntz test.
        /// </summary>
        public bool IsChannel1SingleButton
        {
            get
            {
                return GetValue<bool>("IsChannel1SingleButton");
            }
            private set
            {
                SetValue("IsChannel1SingleButton", value);
            }
        }

        public bool IsChannel2SingleButton
        {
            get
            {
                return GetValue<bool>("IsChannel2SingleButton");
            }
            private set
            {
                SetValue("IsChannel2SingleButton", value);
            }
        }

        /// <summary>
        /// Recomputes every button flag from scratch: all buttons are hidden first, then shown by
        /// device and test. For a bioaural or unknown audiometer the choice rests on the tone and
        /// speech flags and on the ear masking state. Any other device uses the active test
        /// modality, and with none active everything stays hidden. Every button that is shown also
        /// needs controlsVisible.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void UpdateButtonsVisibility(bool controlsVisible)
        {
            ResetButtonPresentation();
            if (AudService.Instance.Audiometer.DeviceCapabilities.Audiometer == Audiometers.bioaural 
                || AudService.Instance.Audiometer.DeviceCapabilities.Audiometer == Audiometers.unknown)
            {
                IsChannel1PresentButtonVisible = _isTone && controlsVisible;
                // Masking buttons appear only when the current ear state is one of the two masked
                // ears; any other ear state hides them.
                bool maskingVisible = AudService.Instance.Ear == EarStates.LeftEarMasked  || AudService.Instance.Ear == EarStates.RightEarMasked;
                IsToneMaskingButtonVisible = _isTone && maskingVisible && controlsVisible;
                IsSpeechMaskingButtonVisible = _isSpeech && maskingVisible && controlsVisible;
                IsSpeechStimulusButtonVisible = _isSpeech && controlsVisible;

                // Returns so the modality switch never runs for these devices.
                return;
            }
            if (AudService.Instance.ActiveTestModality != null)
            {
                TM test = AudService.Instance.ActiveTestModality.TestModality;

                switch (test)
                {
                    // These modalities show no buttons; so does any modality not listed.
                    case TM.HealthCheck:
                    case TM.Rap:
                    case TM.Play:
                    case TM.Frp:
                    case TM.RecordView:
                        break;

                    case TM.Ciuntz:
                        // With one channel, channel 1 presents and channel 2 stores. With two
                        // channels, both channels present and both store, and each channel gets
                        // separate buttons.
                        if (!TwoChannels)
                        {
                            IsChannel1PresentButtonVisible = IsChannel2StoreButtonVisible = controlsVisible;
                        }
                        else
                        {
                            // btn2 takes controlsVisible through the chained assignment, so all
                            // four button flags end up equal.
                            bool btn2;
                            IsChannel2PresentButtonVisible = btn2 = IsChannel2StoreButtonVisible = controlsVisible;
                            IsChannel1PresentButtonVisible = IsChannel1StoreButtonVisible = btn2;
                            IsChannel1SingleButton = IsChannel2SingleButton = false;
                        }
                        break;

                    case TM.Speech:
                    case TM.Hint:
                        IsSpeechStoreButtonVisible = controlsVisible;
                        break;

                    // Sisi and Dli show only the channel-1 store button.
                    case TM.Sisi:
                    case TM.Dli:
                        IsChannel1StoreButtonVisible = controlsVisible;
                        break;

                    // Mads and Sal: channel 1 presents and channel 2 stores, whatever the channel
                    // count.
                    case TM.Mads:
                    case TM.Sal:
                        IsChannel1PresentButtonVisible = IsChannel2StoreButtonVisible = controlsVisible;
                        break;

                    // Tinnitus and FrequencyRecue show only the channel-1 present button.
                    case TM.Tinnitus:
                    case TM.FrequencyRecue:
                        IsChannel1PresentButtonVisible = controlsVisible;
                        break;
                }
            }
        }

        /// <summary>
        /// Restores the baseline: single buttons on and every button flag hidden.
        /// UpdateButtonsVisibility relies on this so that a flag shown by an earlier test does not
        /// survive a change of test.
        /// </summary>
        private void ResetButtonPresentation()
        {
            IsChannel1SingleButton = IsChannel2SingleButton = true;
            IsChannel2PresentButtonVisible = IsChannel1StoreButtonVisible = IsChannel1PresentButtonVisible =
                                             IsChannel2StoreButtonVisible = IsToneMaskingButtonVisible = 
                                             IsSpeechMaskingButtonVisible = IsSpeechStimulusButtonVisible = 
                                             IsSpeechStoreButtonVisible = false;
        }

        /// <summary>
        /// Switches the panel between normal and special-text display. Reason None clears the text
        /// and unlocks both intensities, except in tinnitus, where HideMaskingInTinnitus owns the
        /// locks. It then shows the frequency for tone or _isMads and restores the speech label in
        /// speech mode. Any other reason locks both intensities, hides the frequency and the speech
        /// label, and shows the text. The spinner setters read ShowSpecialText when assigned, so
        /// spinners follow a change here only at their next assignment, such as a ControlsVisible
        /// write.
        /// </summary>
        public void SetSpecialText(SpecialText text)
        {
            _reasonForSpecialText = text.Reason;
            if (_reasonForSpecialText == ReasonForSpecialText.None)
            {
                ShowSpecialText = false;
                SpecialText = String.Empty;
                if (!_isTinnitus)
                {
                    RightIntensityVm.Unlock();
                    LeftIntensityVm.Unlock();                    
                }
                FrequencyVm.TheVisibility = _isTone || _isMads ? Visibility.Visible : Visibility.Collapsed;
                ShowSpeechStatusLabel = _isSpeech;
            }
            else
            {
                RightIntensityVm.Lock();
                LeftIntensityVm.Lock();
                FrequencyVm.TheVisibility = Visibility.Collapsed;
                SpecialText = text.Text;
                ShowSpecialText = true;
                ShowSpeechStatusLabel = false;
            }
        }

        public ReasonForSpecialText GetReasonForSpecialText()
        {
            return _reasonForSpecialText;
        }

        public bool ShowSpecialText
        {
            get { return GetValue<bool>("ShowSpecialText"); }
            private set { SetValue("ShowSpecialText", value); }
        }

        public string SpecialText
        {
            get { return GetValue<string>("SpecialText"); }
            private set { SetValue("SpecialText", value); }
        }

        /// <summary>
        /// The setter stores value AND NOT ShowSpecialText, so reading back can give false after
        /// writing true. Example: writing true while special text is shown stores false.
        /// </summary>
        public bool IsLeftSpinUpDownVisible
        {
            get { return GetValue<bool>("IsLeftSpinUpDownVisible"); }
            set
            {
                bool baseVisibility = value && !ShowSpecialText;
                SetValue("IsLeftSpinUpDownVisible", baseVisibility);
            }
        }

        /// <summary>
        /// Written from configuration in tone mode by PossiblyUpdateFromConfiguration.
        /// </summary>
        public bool LeftEnableSilentMode
        {
            get { return GetValue<bool>("LeftEnableSilentMode"); }
            set { SetValue("LeftEnableSilentMode", value); }
        }

        public bool IsRightSpinUpDownVisible
        {
            get { return GetValue<bool>("IsRightSpinUpDownVisible"); }
            set
            {
                bool baseVisibility = value && !ShowSpecialText;
                SetValue("IsRightSpinUpDownVisible", baseVisibility);
            }
        }

        /// <summary>
        /// Besides the special-text check, the frequency spinner also needs tone or _isMads mode.
        /// Example: in speech mode, writing true stores false.
        /// </summary>
        public bool IsFrequencySpinUpDownVisible
        {
            get { return GetValue<bool>("IsFrequencySpinUpDownVisible"); }
            set
            {
                bool baseVisibility = value && !ShowSpecialText && (_isTone || _isMads);
                SetValue("IsFrequencySpinUpDownVisible", baseVisibility);
            }
        }

        /// <summary>
        /// Joins the frequency spin event for one direction. AddSpinUpDownEventListener with a
        /// SpinUpDownId is the per-mode entry point that leads here.
        /// </summary>
        public void AddFrequencySpinUpDownEventListener(EventHandler<Suite.Plugin.EventArgs<bool>> listener, bool increase)
        {
            if (increase)
            {
                FrequencyUpDownIncreased += listener;
            }
            else
            {
                FrequencyUpDownDecreased += listener;
            }
        }

        /// <summary>
        /// Each of the four side and direction pairs maps to exactly one event; a side value other
        /// than Left or Right adds nothing.
        /// </summary>
        public void AddSpinUpDownEventListener(EventHandler<Suite.Plugin.EventArgs<bool>> listener,
                                               RightLeft rightLeft, bool increase)
        {
            if (increase && rightLeft == RightLeft.Left)
            {
                LeftUpDownIncreased += listener;
            }
            else if (increase && rightLeft == RightLeft.Right)
            {
                RightUpDownIncreased += listener;
            }
            else if (!increase && rightLeft == RightLeft.Left)
            {
                LeftUpDownDecreased += listener;
            }
            else if (!increase && rightLeft == RightLeft.Right)
            {
                RightUpDownDecreased += listener;
            }
        }

        public void RemoveFrequencySpinUpDownEventListener(
            EventHandler<Suite.Plugin.EventArgs<bool>> listener, bool increase)
        {
            if (increase)
            {
                FrequencyUpDownIncreased -= listener;
            }
            else
            {
                FrequencyUpDownDecreased -= listener;
            }
        }

        /// <summary>
        /// Uses the same mapping as the add method, so a listener must be removed with the side and
        /// direction it was added with.
        /// </summary>
        public void RemoveSpinUpDownEventListener(EventHandler<Suite.Plugin.EventArgs<bool>> listener,
                                                  RightLeft rightLeft, bool increase)
        {
            if (increase && rightLeft == RightLeft.Left)
            {
                LeftUpDownIncreased -= listener;
            }
            else if (increase && rightLeft == RightLeft.Right)
            {
                RightUpDownIncreased -= listener;
            }
            else if (!increase && rightLeft == RightLeft.Left)
            {
                LeftUpDownDecreased -= listener;
            }
            else if (!increase && rightLeft == RightLeft.Right)
            {
                RightUpDownDecreased -= listener;
            }
        }

        public bool RightEnableSilentMode
        {
            get { return GetValue<bool>("RightEnableSilentMode"); }
            set { SetValue("RightEnableSilentMode", value); }
        }

        /// <summary>
        /// Write-only switch for the on-screen controls. The value is cached for later recomputes.
        /// A side spinner is shown only when that side has intensity text and, in tinnitus, is not
        /// the masking side. The value also goes to the frequency spinner, and the buttons are
        /// recomputed. Each spinner setter still applies its own special-text and mode checks.
        /// </summary>
        public bool ControlsVisible
        {
            set
            {
                _controlsVisible = value;
                IsLeftSpinUpDownVisible = value && LeftIntensityVm.HasIntensityText && !IsTinnitusMasking(RightLeft.Left);
                IsRightSpinUpDownVisible = value && RightIntensityVm.HasIntensityText && !IsTinnitusMasking(RightLeft.Right);
                IsFrequencySpinUpDownVisible = value;
                UpdateButtonsVisibility(value);
            }
        }

        /// <summary>
        /// In tinnitus, the masking side is the one opposite the stimulus: PlaceStimulusToLeft true
        /// makes Right the masking side, and false makes Left the masking side. Outside tinnitus no
        /// side is masking. In tinnitus this needs _config, and other side values throw.
        /// </summary>
        private bool IsTinnitusMasking(RightLeft rightLeft)
        {
            if (!_isTinnitus)
            {
                return false;
            }
            switch (rightLeft)
            {
                case RightLeft.Right:
                    return _config.PlaceStimulusToLeft;
                case RightLeft.Left:
                    return !_config.PlaceStimulusToLeft;
                default:
                    throw new ArgumentOutOfRangeException("rightLeft", rightLeft, null);
            }
        }

        public ICommand LeftSpinCommand
        {
            get { return GetValue<ICommand>("LeftSpinCommand"); }
            set { SetValue("LeftSpinCommand", value); }
        }

        /// <summary>
        /// Raises one non-repeating step for the left intensity; intensity spinners have no
        /// auto-repeat timer. Other directions raise nothing.
        /// </summary>
        private void LeftSpinCommandExecute(SpinEventArgs ea)
        {
            EventArgs<bool> eventArgs = new EventArgs<bool>(false);
            switch (ea.Direction)
            {
                case SpinDirection.Increase:
                    LeftUpDownIncreased(this, eventArgs);
                    break;
                case SpinDirection.Decrease:
                    LeftUpDownDecreased(this, eventArgs);
                    break;
            }
        }

        public ICommand RightSpinCommand
        {
            get { return GetValue<ICommand>("RightSpinCommand"); }
            set { SetValue("RightSpinCommand", value); }
        }

        /// <summary>
        /// Right-side counterpart of LeftSpinCommandExecute, with the same single non-repeating
        /// step.
        /// </summary>
        private void RightSpinCommandExecute(SpinEventArgs ea)
        {
            EventArgs<bool> eventArgs = new EventArgs<bool>(false);
            switch (ea.Direction)
            {
                case SpinDirection.Increase:
                    RightUpDownIncreased(this, eventArgs);
                    break;
                case SpinDirection.Decrease:
                    RightUpDownDecreased(this, eventArgs);
                    break;
            }
        }

        public ICommand FrequencySpinCommand
        {
            get { return GetValue<ICommand>("FrequencySpinCommand"); }
            set { SetValue("FrequencySpinCommand", value); }
        }

        /// <summary>
        /// Ignored unless tone or _isMads is set. One step fires at once, flagged as not repeating,
        /// and then the timer for that direction starts. Further steps come from HandleTimerTick
        /// while the left button stays down.
        /// </summary>
        private void FrequencySpinCommandExecute(SpinEventArgs ea)
        {
            if (!_isTone && !_isMads) {
                return;
            }
            FireFrequencyEvent(ea.Direction, false);
            switch (ea.Direction)
            {
                case SpinDirection.Increase:
                    _increaseTimer.Start();
                    break;
                case SpinDirection.Decrease:
                    _decreaseTimer.Start();
                    break;
            }
        }

        /// <summary>
        /// The flag tells listeners whether this step is a timer repeat (true) or a direct press
        /// (false).
        /// </summary>
        private void FireFrequencyEvent(SpinDirection direction, bool isTheFrequencyEventRepeating)
        {
            EventArgs<bool> eventArgs = new EventArgs<bool>(isTheFrequencyEventRepeating);
            switch (direction)
            {
                case SpinDirection.Increase:
                    FrequencyUpDownIncreased(this, eventArgs);
                    break;
                case SpinDirection.Decrease:
                    FrequencyUpDownDecreased(this, eventArgs);
                    break;
            }
        }

        /// <summary>
        /// Turns a wheel delta into whole steps on the chosen spinner. Windows reports one notch as
        /// 120, and integer division drops any remainder. Example: delta 240 raises Increase twice,
        /// and delta -360 gives -3, so Decrease three times. A zero delta returns at once, and an
        /// unknown spinner id throws.
        /// </summary>
        public void WheelChanged(int delta, SpinUpDownId spinUpDown)
        {
            if (delta == 0)
            {
                return;
            }
            // Division truncates toward zero, so a delta of 100 or -100 gives zero steps, and the
            // chosen branch raises nothing.
            int numberOfShots = delta / 120;
            int absValue = Math.Abs(numberOfShots);
            switch (spinUpDown)
            {
                case SpinUpDownId.Right:
                    if (numberOfShots < 0)
                    {
                        FireEvent(RightUpDownDecreased, absValue);
                    }   
                    else
                    {
                        FireEvent(RightUpDownIncreased, absValue);
                    }     
                    break;

                case SpinUpDownId.Left:
                    if (numberOfShots < 0)
                    {
                        FireEvent(LeftUpDownDecreased, absValue);
                    }
                    else
                    {
                        FireEvent(LeftUpDownIncreased, absValue);
                    }   
                    break;

                case SpinUpDownId.Frequency:
                    if (numberOfShots < 0)
                    {
                        FireEvent(FrequencyUpDownDecreased, absValue);
                    }
                    else
                    {
                        FireEvent(FrequencyUpDownIncreased, absValue);
                    }   
                    break;

                default:
                    throw new ArgumentOutOfRangeException("spinUpDown", spinUpDown, null);
            }
        }

        /// <summary>
        /// Raises the event numberOfShots times with one shared args instance marked non-repeating;
        /// zero or less raises nothing.
        /// </summary>
        private void FireEvent(EventHandler<Suite.Plugin.EventArgs<bool>> ev, int numberOfShots)
        {
            EventArgs<bool> eventArgs = new EventArgs<bool>(false);
            for (int n = 0; n < numberOfShots; n++)
            {
                ev(this, eventArgs);
            }
        }

        public ICommand Channel1StoreCommand
        {
            get { return GetValue<ICommand>("Channel1StoreCommand"); }
            set { SetValue("Channel1StoreCommand", value); }
        }

        /// <summary>
        /// In _isMads mode the plain StoreChannel1 event fires and the args are not read. Otherwise
        /// the args must be WPF mouse button args. The changed button maps to the WinForms button
        /// of the same name and any other button to None. The click count carries over, while
        /// position and wheel delta are zero.
        /// </summary>
        private void Channel1StoreCommandExecute(RoutedEventArgs e)
        {
            if (_isMads)
            {
                StoreChannel1(this, EventArgs.Empty);
            }
            else
            {
                var mouseButtonEventArgs = e as MouseButtonEventArgs;
                var mouseButtons =
                    (mouseButtonEventArgs.ChangedButton == MouseButton.Left
                         ? System.Windows.Forms.MouseButtons.Left
                         : mouseButtonEventArgs.ChangedButton == MouseButton.Right
                               ? System.Windows.Forms.MouseButtons.Right
                               : mouseButtonEventArgs.ChangedButton == MouseButton.Middle
                                     ? System.Windows.Forms.MouseButtons.Middle
                                     : System.Windows.Forms.MouseButtons.None);
                StoreChannel1Mouse(this,
                                   new MouseEventArgs(mouseButtons, mouseButtonEventArgs.ClickCount, 0, 0, 0));
            }
        }

        public ICommand Channel2StoreCommand
        {
            get { return GetValue<ICommand>("Channel2StoreCommand"); }
            set { SetValue("Channel2StoreCommand", value); }
        }

        /// <summary>
        /// Without two channels and outside MLD, the channel-2 store behaves as the channel-1
        /// store. Example: TwoChannels false in _isMads mode raises StoreChannel1. With TwoChannels
        /// true, or in MLD, the channel-2 mouse event fires with the same button mapping as channel
        /// 1.
        /// </summary>
        private void Channel2StoreCommandExecute(RoutedEventArgs e)
        {
            if (!TwoChannels && !_isMld)
            {
                Channel1StoreCommandExecute(e);
                return;
            }
            var mouseButtonEventArgs = e as MouseButtonEventArgs;
            var mouseButtons =
                (mouseButtonEventArgs.ChangedButton == MouseButton.Left
                     ? System.Windows.Forms.MouseButtons.Left
                     : mouseButtonEventArgs.ChangedButton == MouseButton.Right
                           ? System.Windows.Forms.MouseButtons.Right
                           : mouseButtonEventArgs.ChangedButton == MouseButton.Middle
                                 ? System.Windows.Forms.MouseButtons.Middle
                                 : System.Windows.Forms.MouseButtons.None);
            StoreChannel2Mouse(this,
                               new MouseEventArgs(mouseButtons, mouseButtonEventArgs.ClickCount, 0, 0, 0));
        }

        public ICommand PostStoreCommand
        {
            get { return GetValue<ICommand>("PostStoreCommand"); }
            set { SetValue("PostStoreCommand", value); }
        }

        /// <summary>
        /// Raised for the release of either store button. It uses the same mouse-button mapping as
        /// the store commands.
        /// </summary>
        private void PostStoreCommandExecute(RoutedEventArgs e)
        {
            var mouseButtonEventArgs = e as MouseButtonEventArgs;
            var mouseButtons =
                (mouseButtonEventArgs.ChangedButton == MouseButton.Left
                     ? System.Windows.Forms.MouseButtons.Left
                     : mouseButtonEventArgs.ChangedButton == MouseButton.Right
                           ? System.Windows.Forms.MouseButtons.Right
                           : mouseButtonEventArgs.ChangedButton == MouseButton.Middle
                                 ? System.Windows.Forms.MouseButtons.Middle
                                 : System.Windows.Forms.MouseButtons.None);
            PostStore(this, new MouseEventArgs(mouseButtons, mouseButtonEventArgs.ClickCount, 0, 0, 0));
        }

        public ICommand StimulusOnChannel1Command
        {
            get { return GetValue<ICommand>("StimulusOnChannel1Command"); }
            set { SetValue("StimulusOnChannel1Command", value); }
        }

        /// <summary>
        /// Listeners of the stimulus on/off and hover/leave events receive null args, so they must
        /// not read a button or position from them.
        /// </summary>
        private void StimulusOnChannel1CommandExecute()
        {
            StimulateOnButtonChannel1(this, null);
        }

        public ICommand StimulusOffChannel1Command
        {
            get { return GetValue<ICommand>("StimulusOffChannel1Command"); }
            set { SetValue("StimulusOffChannel1Command", value); }
        }

        private void StimulusOffChannel1CommandExecute()
        {
            StimulateOffButtonChannel1(this, null);
        }

        public ICommand StimulusOnChannel2Command
        {
            get { return GetValue<ICommand>("StimulusOnChannel2Command"); }
            set { SetValue("StimulusOnChannel2Command", value); }
        }

        private void StimulusOnChannel2CommandExecute()
        {
            StimulateOnButtonChannel2(this, null);
        }

        public ICommand StimulusOffChannel2Command
        {
            get { return GetValue<ICommand>("StimulusOffChannel2Command"); }
            set { SetValue("StimulusOffChannel2Command", value); }
        }

        private void StimulusOffChannel2CommandExecute()
        {
            StimulateOffButtonChannel2(this, null);
        }

        public ICommand StimulusHoverChannel1Command
        {
            get { return GetValue<ICommand>("StimulusHoverChannel1Command"); }
            set { SetValue("StimulusHoverChannel1Command", value); }
        }

        private void StimulusHoverChannel1CommandExecute()
        {
            StimulateHoverChannel1(this, null);
        }

        public ICommand StimulusLeaveChannel1Command
        {
            get { return GetValue<ICommand>("StimulusLeaveChannel1Command"); }
            set { SetValue("StimulusLeaveChannel1Command", value); }
        }

        private void StimulusLeaveChannel1CommandExecute()
        {
            StimulateLeaveChannel1(this, null);
        }

        public ICommand StimulusHoverChannel2Command
        {
            get { return GetValue<ICommand>("StimulusHoverChannel2Command"); }
            set { SetValue("StimulusHoverChannel2Command", value); }
        }

        private void StimulusHoverChannel2CommandExecute()
        {
            StimulateHoverChannel2(this, null);
        }

        public ICommand StimulusLeaveChannel2Command
        {
            get { return GetValue<ICommand>("StimulusLeaveChannel2Command"); }
            set { SetValue("StimulusLeaveChannel2Command", value); }
        }

        private void StimulusLeaveChannel2CommandExecute()
        {
            StimulateLeaveChannel2(this, null);
        }

        public ICommand ToneMaskingCommand
        {
            get { return GetValue<ICommand>("ToneMaskingCommand"); }
            set { SetValue("ToneMaskingCommand", value); }
        }

        /// <summary>
        /// Uses the same button mapping as the store commands and hands the converted args to
        /// MaskingMouseEventHandler.
        /// </summary>
        private void ToneMaskingCommandExecute(RoutedEventArgs e)
        {
            var mouseButtonEventArgs = e as MouseButtonEventArgs;
            var mouseButtons =
                (mouseButtonEventArgs.ChangedButton == MouseButton.Left
                     ? System.Windows.Forms.MouseButtons.Left
                     : mouseButtonEventArgs.ChangedButton == MouseButton.Right
                           ? System.Windows.Forms.MouseButtons.Right
                           : mouseButtonEventArgs.ChangedButton == MouseButton.Middle
                                 ? System.Windows.Forms.MouseButtons.Middle
                                 : System.Windows.Forms.MouseButtons.None);
            var mouseEventArgs = new MouseEventArgs(mouseButtons, mouseButtonEventArgs.ClickCount, 0, 0, 0);
            MaskingMouseEventHandler(this, mouseEventArgs);
        }

        public ICommand SpeechMaskingCommand
        {
            get { return GetValue<ICommand>("SpeechMaskingCommand"); }
            set { SetValue("SpeechMaskingCommand", value); }
        }

        /// <summary>
        /// The routed args are passed on unchanged as EventArgs.
        /// </summary>
        private void SpeechMaskingCommandExecute(RoutedEventArgs e)
        {
            MaskingEventHandler(this, e);
        }

        public ICommand SpeechStimulusCommand
        {
            get { return GetValue<ICommand>("SpeechStimulusCommand"); }
            set { SetValue("SpeechStimulusCommand", value); }
        }

        private void SpeechStimulusCommandExecute(RoutedEventArgs e)
        {
            SpeechStimulusEventHandler(this, e);
        }

        public ICommand SpeechStoreCommand
        {
            get { return GetValue<ICommand>("SpeechStoreCommand"); }
            set { SetValue("SpeechStoreCommand", value); }
        }

        private void SpeechStoreCommandExecute(RoutedEventArgs e)
        {
            SpeechStoreEventHandler(this, e);
        }

        /// <summary>
        /// Null or empty text hides the warning; any other text shows it.
        /// </summary>
        public string WarningText
        {
            get { return GetValue<string>("WarningText"); }
            set
            {
                SetValue("WarningText", value);
                ShowWarning = !string.IsNullOrEmpty(value);
            }
        }

        public bool ShowWarning
        {
            get
            {
                return GetValue<bool>("ShowWarning");
            }
            private set
            {
                SetValue("ShowWarning", value);
            }
        }
        
        /// <summary>
        /// Passes responder states on to the gradient updater; without configuration nothing
        /// happens. Tone mode, including tinnitus, refreshes the responder selection from
        /// configuration and passes both states, including nulls. _isMads refreshes the selection
        /// and updates from configuration without reading the two arguments.
        /// </summary>
        public void PatientResponse(bool? leftResponderOn, bool? rightResponderOn)
        {
            if (_config == null)
            {
                return;
            }

            if (_isTone)
            {
                _prUpdater.SetResponderSelection(_config.PluginConfiguration.AdvancedTransducerSetup.PatientResponder);
                _prUpdater.Update(leftResponderOn, rightResponderOn);
            }
            if (_isMads)
            {
                _prUpdater.SetResponderSelection(_config.PluginConfiguration.AdvancedTransducerSetup.PatientResponder);
                _prUpdater.Update(_config);
            }
        }

        /// <summary>
        /// Forwards both states unchanged to PatientResponse.
        /// </summary>
        public void PossiblyPatientResponse(bool? leftResponderOn, bool? rightResponderOn)
        {
            PatientResponse(leftResponderOn, rightResponderOn);
        }

        /// <summary>
        /// Not used in tone mode, which includes tinnitus. Other modes pass the side's routing
        /// along with whether that side's intensity is visible. Values other than Right and Left
        /// send nothing.
        /// </summary>
        private void SetRoutingOnPatientResponseGradientUpdater(RightLeft rightOrLeft, EarStates routing)
        {
            if (_isTone)
            {
                return;
            }
            switch (rightOrLeft)
            {
                case RightLeft.Right:
                    bool rightIntensityVisible = RightIntensityVm.TheVisibility == Visibility.Visible;
                    _prUpdater.SetRoutingToTheRight(rightIntensityVisible, routing);
                    break;
                case RightLeft.Left:
                    bool leftIntensityVisible = LeftIntensityVm.TheVisibility == Visibility.Visible;
                    _prUpdater.SetRoutingToTheLeft(leftIntensityVisible, routing);
                    break;
            }
        }

        public FrequencyControlWpfVm FrequencyVm
        {
            get { return GetValue<FrequencyControlWpfVm>("FrequencyVm"); }
            private set { SetValue("FrequencyVm", value); }
        }

        public void Frequency(string value, bool showHzLabel = true)
        {
            FrequencyVm.FrequencyText = value;
        }

        /// <summary>
        /// Setting the current value does nothing. A change recomputes the buttons with the last
        /// ControlsVisible value, since the Ciuntz layout depends on the channel count.
        /// </summary>
        public bool TwoChannels
        {
            get
            {
                return _twoChannels;
            }
            set
            {
                if (_twoChannels == value)
                {
                    return;
                }
                _twoChannels = value;
                UpdateButtonsVisibility(_controlsVisible);
            }
        }

        public bool FrequencyEnableSilentMode
        {
            get
            {
                return GetValue<bool>("FrequencyEnableSilentMode");
            }
            set
            {
                SetValue("FrequencyEnableSilentMode", value);
            }
        }

        /// <summary>
        /// Maps a button and mouse event type to its event. For the stimulus buttons, MouseDown (the
        /// press) subscribes to "on" and MouseUp (the release) to "off". For channel-1 store,
        /// MouseDown and MouseClick are the store itself and MouseUp is PostStore. Channel-2 store
        /// files MouseUp under PostStore too, which the release of either store button raises, and
        /// any other type under its store. Masking ignores the event type. Unmatched combinations
        /// add nothing.
        /// </summary>
        public void AddButtonEventListener(System.Windows.Forms.MouseEventHandler listener,
                                           ButtonId buttonId,
                                           ButtonMouseEventType eventType)
        {
            switch (buttonId)
            {
                case ButtonId.Channel1StimulusButton:
                    switch (eventType)
                    {
                        case ButtonMouseEventType.MouseUp:
                            StimulateOffButtonChannel1 += listener;
                            break;

                        case ButtonMouseEventType.MouseDown:
                            StimulateOnButtonChannel1 += listener;
                            break;
                    }
                    break;

                case ButtonId.Channel2StimulusButton:
                    switch (eventType)
                    {
                        case ButtonMouseEventType.MouseUp:
                            StimulateOffButtonChannel2 += listener;
                            break;

                        case ButtonMouseEventType.MouseDown:
                            StimulateOnButtonChannel2 += listener;
                            break;
                    }
                    break;

                case ButtonId.Channel1StoreButton:
                    switch (eventType)
                    {
                        case ButtonMouseEventType.MouseUp:
                            PostStore += listener;
                            break;

                        case ButtonMouseEventType.MouseDown:
                        case ButtonMouseEventType.MouseClick:
                            StoreChannel1Mouse += listener;
                            break;
                    }
                    break;

                case ButtonId.Channel2StoreButton:
                    if (eventType == ButtonMouseEventType.MouseUp)
                    {
                        // The tone view adds one listener for the releases of both store buttons:
                        // kept once, a release runs it once.
                        PostStore -= listener;
                        PostStore += listener;
                    }
                    else
                    {
                        StoreChannel2Mouse += listener;
                    }
                    break;

                case ButtonId.MaskingButton:
                    MaskingMouseEventHandler += listener;
                    break;
            }
        }

        /// <summary>
        /// Uses the same mapping as adding. Because channel-2 MouseUp removes from the shared
        /// PostStore, removing a listener through either store button detaches it from the releases
        /// of both.
        /// </summary>
        public void RemoveButtonEventListener(System.Windows.Forms.MouseEventHandler listener,
                                              ButtonId buttonId,
                                              ButtonMouseEventType eventType)
        {
            switch (buttonId)
            {
                case ButtonId.Channel1StimulusButton:
                    switch (eventType)
                    {
                        case ButtonMouseEventType.MouseUp:
                            StimulateOffButtonChannel1 -= listener;
                            break;

                        case ButtonMouseEventType.MouseDown:
                            StimulateOnButtonChannel1 -= listener;
                            break;
                    }
                    break;

                case ButtonId.Channel2StimulusButton:
                    switch (eventType)
                    {
                        case ButtonMouseEventType.MouseUp:
                            StimulateOffButtonChannel2 -= listener;
                            break;

                        case ButtonMouseEventType.MouseDown:
                            StimulateOnButtonChannel2 -= listener;
                            break;
                    }
                    break;

                case ButtonId.Channel1StoreButton:
                    switch (eventType)
                    {
                        case ButtonMouseEventType.MouseUp:
                            PostStore -= listener;
                            break;

                        case ButtonMouseEventType.MouseDown:
                        case ButtonMouseEventType.MouseClick:
                            StoreChannel1Mouse -= listener;
                            break;
                    }
                    break;

                case ButtonId.Channel2StoreButton:
                    if (eventType == ButtonMouseEventType.MouseUp)
                    {
                        PostStore -= listener;
                    }
                    else
                    {
                        StoreChannel2Mouse -= listener;
                    }
                    break;

                case ButtonId.MaskingButton:
                    MaskingMouseEventHandler -= listener;
                    break;
            }
        }

        /// <summary>
        /// Subscribes plain EventHandler listeners: hover and leave of the stimulus buttons, and
        /// Click for masking, channel-1 store and the two octave buttons. Other button and type
        /// pairs add nothing. A channel-1 store Click listener joins StoreChannel1, which only
        /// _isMads mode raises.
        /// </summary>
        public void AddButtonEventListener(EventHandler listener, ButtonId buttonId, ButtonEventType eventType)
        {
            switch (buttonId)
            {
                case ButtonId.Channel1StimulusButton:
                    switch (eventType)
                    {
                        case ButtonEventType.MouseEnter:
                            StimulateHoverChannel1 += listener;
                            break;

                        case ButtonEventType.MouseLeave:
                            StimulateLeaveChannel1 += listener;
                            break;
                    }
                    break;

                case ButtonId.Channel2StimulusButton:
                    switch (eventType)
                    {
                        case ButtonEventType.MouseEnter:
                            StimulateHoverChannel2 += listener;
                            break;

                        case ButtonEventType.MouseLeave:
                            StimulateLeaveChannel2 += listener;
                            break;
                    }
                    break;

                case ButtonId.MaskingButton:
                    if (eventType == ButtonEventType.Click)
                    {
                        MaskingEventHandler += listener;
                    }
                    break;

                case ButtonId.Channel1StoreButton:
                    if (eventType == ButtonEventType.Click)
                    {
                        StoreChannel1 += listener;
                    }
                    break;
                case ButtonId.IncreaseOctaveButton:
                    if (eventType == ButtonEventType.Click)
                    {
                        Increase1OctaveEventHandler += listener;
                    }
                    break;
                case ButtonId.DecreaseOctaveButton:
                    if (eventType == ButtonEventType.Click)
                    {
                        Decrease1OctaveEventHandler += listener;
                    }
                    break;
            }
        }

        /// <summary>
        /// Uses the same mapping as adding, for the stimulus, masking and channel-1 store buttons;
        /// other ids remove nothing.
        /// </summary>
        public void RemoveButtonEventListener(EventHandler listener, ButtonId buttonId, ButtonEventType eventType)
        {
            switch (buttonId)
            {
                case ButtonId.Channel1StimulusButton:
                    switch (eventType)
                    {
                        case ButtonEventType.MouseEnter:
                            StimulateHoverChannel1 -= listener;
                            break;

                        case ButtonEventType.MouseLeave:
                            StimulateLeaveChannel1 -= listener;
                            break;
                    }
                    break;

                case ButtonId.Channel2StimulusButton:
                    switch (eventType)
                    {
                        case ButtonEventType.MouseEnter:
                            StimulateHoverChannel2 -= listener;
                            break;

                        case ButtonEventType.MouseLeave:
                            StimulateLeaveChannel2 -= listener;
                            break;
                    }
                    break;

                case ButtonId.MaskingButton:
                    if (eventType == ButtonEventType.Click)
                    {
                        MaskingEventHandler -= listener;
                    }
                    break;

                case ButtonId.Channel1StoreButton:
                    if (eventType == ButtonEventType.Click)
                    {
                        StoreChannel1 -= listener;
                    }
                    break;
            }
        }

        /// <summary>
        /// Per-mode entry point. Tone mode, including tinnitus, routes the left, right and
        /// frequency spinners, while _isMads routes only the frequency spinner. With neither flag
        /// set, nothing is added.
        /// </summary>
        public void AddSpinUpDownEventListener(EventHandler<Suite.Plugin.EventArgs<bool>> listener, SpinUpDownId spinUpDownId, bool increase)
        {
            if (_isTone)
            {
                AddSpinUpDownEventListenerForTone(listener, spinUpDownId, increase);
            }
            if (_isMads)
            {
                AddSpinUpDownEventListenerForMads(listener, spinUpDownId, increase);
            }
        }

        private void AddSpinUpDownEventListenerForTone(EventHandler<Suite.Plugin.EventArgs<bool>> listener, SpinUpDownId spinUpDownId, bool increase)
        {
            switch (spinUpDownId)
            {
                case SpinUpDownId.Right:
                    AddSpinUpDownEventListener(listener, RightLeft.Right, increase);
                    break;

                case SpinUpDownId.Left:
                    AddSpinUpDownEventListener(listener, RightLeft.Left, increase);
                    break;

                case SpinUpDownId.Frequency:
                    AddFrequencySpinUpDownEventListener(listener, increase);
                    break;

                // In tone mode, an id outside the three spinners throws.
                default:
                    throw new ArgumentOutOfRangeException("spinUpDownId", spinUpDownId, null);
            }
        }

        /// <summary>
        /// Other ids are ignored here without error.
        /// </summary>
        private void AddSpinUpDownEventListenerForMads(EventHandler<Suite.Plugin.EventArgs<bool>> listener, SpinUpDownId spinUpDownId, bool increase)
        {
            switch (spinUpDownId)
            {
                case SpinUpDownId.Frequency:
                    AddFrequencySpinUpDownEventListener(listener, increase);
                    break;
            }
        }

        /// <summary>
        /// Dispatches by the same mode flags as adding, so a listener is removed from the same
        /// events it joined.
        /// </summary>
        public void RemoveSpinUpDownEventListener(EventHandler<Suite.Plugin.EventArgs<bool>> listener, SpinUpDownId spinUpDownId, bool increase)
        {
            if (_isTone)
            {
                RemoveSpinUpDownEventListenerForTone(listener, spinUpDownId, increase);
            }
            if (_isMads)
            {
                RemoveSpinUpDownEventListenerForMads(listener, spinUpDownId, increase);
            }
        }

        private void RemoveSpinUpDownEventListenerForTone(EventHandler<Suite.Plugin.EventArgs<bool>> listener, SpinUpDownId spinUpDownId, bool increase)
        {
            switch (spinUpDownId)
            {
                case SpinUpDownId.Right:
                    RemoveSpinUpDownEventListener(listener, RightLeft.Right, increase);
                    break;

                case SpinUpDownId.Left:
                    RemoveSpinUpDownEventListener(listener, RightLeft.Left, increase);
                    break;

                case SpinUpDownId.Frequency:
                    RemoveFrequencySpinUpDownEventListener(listener, increase);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("spinUpDownId", spinUpDownId, null);
            }
        }

        private void RemoveSpinUpDownEventListenerForMads(EventHandler<Suite.Plugin.EventArgs<bool>> listener, SpinUpDownId spinUpDownId, bool increase)
        {
            switch (spinUpDownId)
            {
                case SpinUpDownId.Frequency:
                    RemoveFrequencySpinUpDownEventListener(listener, increase);
                    break;
            }
        }

        /// <summary>
        /// Each score setter stores its piece and rebuilds the label at once.
        /// </summary>
        public void SpeechScore(string value)
        {
            _score = value;
            UpdateSpeechStatusLabelText();
        }

        public void SpeechWordsScore(string value)
        {
            _wordsScore = value;
            UpdateSpeechStatusLabelText();
        }

        public void VisibleSpeechWordsScore(bool visible)
        {
            _isWordsScoreVisible = visible;
            UpdateSpeechStatusLabelText();
        }

        /// <summary>
        /// Only stored; the new count shows when one of the three score setters next rebuilds the
        /// label.
        /// </summary>
        public void SpeechCount(string value)
        {
            _speechCount = value;
        }

        public string SpeechStatusLabelText
        {
            get { return GetValue<string>("SpeechStatusLabelText"); }
            private set { SetValue("SpeechStatusLabelText", value); }
        }

        public bool ShowSpeechStatusLabel
        {
            get { return GetValue<bool>("ShowSpeechStatusLabel"); }
            private set { SetValue("ShowSpeechStatusLabel", value); }
        }

        /// <summary>
        /// A non-empty words score gets a trailing comma and space so it reads as a list item
        /// before the count.
        /// </summary>
        private void UpdateSpeechStatusLabelText()
        {
            string wordScore = string.IsNullOrEmpty(_wordsScore) ? "" : _wordsScore + ", ";
            SpeechStatusLabelText = GetSpeechStatusLabelText(wordScore);
        }

        /// <summary>
        /// With the Spin or Spiq method the label is the count alone. Otherwise it shows the score
        /// and the count, plus the words score when that is visible. Example: score "76" and count
        /// "12" with the words score hidden give "76 (12)".
        /// </summary>
        private string GetSpeechStatusLabelText(string wordScore)
        {
            if (IsSpinOrSpiq())
            {
                return _speechCount;
            }
            if (!_isWordsScoreVisible)
            {
                return string.Format("{0} ({1})", _score, _speechCount);
            }
            return string.Format("{0} {1} ({2})", _score, wordScore, _speechCount);
        }

        /// <summary>
        /// Float levels are stored as nullable doubles; this method always writes a value, never
        /// null.
        /// </summary>
        public void VuMeter(float dBLeft, float dBRight)
        {
            LeftVuMeterLevel = dBLeft;
            RightVuMeterLevel = dBRight;
        }

        public bool ShowLeftVuMeter
        {
            get { return GetValue<bool>("ShowLeftVuMeter"); }
            private set { SetValue("ShowLeftVuMeter", value); }
        }

        public double? LeftVuMeterLevel
        {
            get { return GetValue<double?>("LeftVuMeterLevel"); }
            private set { SetValue("LeftVuMeterLevel", value); }
        }

        public bool ShowRightVuMeter
        {
            get { return GetValue<bool>("ShowRightVuMeter"); }
            private set { SetValue("ShowRightVuMeter", value); }
        }

        public double? RightVuMeterLevel
        {
            get { return GetValue<double?>("RightVuMeterLevel"); }
            private set { SetValue("RightVuMeterLevel", value); }
        }

        public void AddMaskingEventListener(EventHandler listener)
        {
            AddButtonEventListener(listener, ButtonId.MaskingButton, ButtonEventType.Click);
        }

        public void AddStimulusEventListener(EventHandler listener)
        {
            SpeechStimulusEventHandler += listener;
        }

        public void AddStoreEventListener(EventHandler listener)
        {
            SpeechStoreEventHandler += listener;
        }

        /// <summary>
        /// Reads the cached _method, so a method change takes effect only after the next
        /// PossiblyUpdateFromConfiguration.
        /// </summary>
        private bool IsSpinOrSpiq()
        {
            return _method == SpeechPointMethod.Spin || _method == SpeechPointMethod.Spiq;
        }

        public QuickSinScorePanelVm QuickSinVm
        {
            get { return GetValue<QuickSinScorePanelVm>("QuickSinVm"); }
            private set { SetValue("QuickSinVm", value); }
        }

        /// <summary>
        /// Write-only. True makes the QuickSin panel visible, and false collapses it.
        /// </summary>
        public bool ShowQuickSinCounter
        {
            set
            {
                Visibility visibility = value ? Visibility.Visible : Visibility.Collapsed;
                QuickSinVm.TheVisibility = visibility;
            }
        }

        /// <summary>
        /// Example: 3 of 25 words scored gives "3", the slash resource, then "25".
        /// </summary>
        private void UpdateQuickSinWordText()
        {
            QuickSinVm.WordText = _numberOfQuickSinWordsCurrentlyScored + AudStringResources.Slash + _totalNumberOfScorableQuickSinWords;
        }

        private void UpdateQuickSinListText()
        {
            QuickSinVm.ListText = _listPrefix + _currentQuickSinListIndex
                                        + AudStringResources.Slash + _totalNumberOfQuickSinLists;
        }

        /// <summary>
        /// An unchanged value returns early, so the text is not rebuilt; the other three QuickSin
        /// setters follow the same rule.
        /// </summary>
        public int NumberOfQuickSinWordsCurrentlyScored
        {
            get { return _numberOfQuickSinWordsCurrentlyScored; }
            set
            {
                if (value == _numberOfQuickSinWordsCurrentlyScored)
                {
                    return;
                }
                _numberOfQuickSinWordsCurrentlyScored = value;
                UpdateQuickSinWordText();
            }
        }

        public int TotalNumberOfScorableQuickSinWords
        {
            get { return _totalNumberOfScorableQuickSinWords; }
            set
            {
                if (value == _totalNumberOfScorableQuickSinWords)
                {
                    return;
                }
                _totalNumberOfScorableQuickSinWords = value;
                UpdateQuickSinWordText();
            }
        }

        public int CurrentQuickSinListIndex
        {
            get { return _currentQuickSinListIndex; }
            set
            {
                if (value == _currentQuickSinListIndex)
                {
                    return;
                }
                _currentQuickSinListIndex = value;
                UpdateQuickSinListText();
            }
        }

        public int TotalNumberOfQuickSinLists
        {
            get { return _totalNumberOfQuickSinLists; }
            set
            {
                if (value == _totalNumberOfQuickSinLists)
                {
                    return;
                }
                _totalNumberOfQuickSinLists = value;
                UpdateQuickSinListText();
            }
        }

        public LipReadScorePanelVm LipReadVm
        {
            get { return GetValue<LipReadScorePanelVm>("LipReadVm"); }
            private set { SetValue("LipReadVm", value); }
        }

        public bool ShowLipReadCounter
        {
            set
            {
                Visibility visibility = value ? Visibility.Visible : Visibility.Collapsed;
                LipReadVm.TheVisibility = visibility;
            }
        }

        /// <summary>
        /// Both lip-read counter setters pass the count and the total together, so the panel always
        /// gets the latest pair. Example: setting total 40 and then count 5 ends with the pair 5
        /// and 40.
        /// </summary>
        public int NumberOfLipReadWordsCurrentlyScored
        {
            set
            {
                if (value == _numberOfLipReadWordsCurrentlyScored)
                {
                    return;
                }
                _numberOfLipReadWordsCurrentlyScored = value;
                LipReadVm.SetWordCounterText(_numberOfLipReadWordsCurrentlyScored, _totalNumberOfScorableLipReadWords);
            }
        }

        public int TotalNumberOfScorableLipReadWords
        {
            set
            {
                if (value == _totalNumberOfScorableLipReadWords)
                {
                    return;
                }
                _totalNumberOfScorableLipReadWords = value;
                LipReadVm.SetWordCounterText(_numberOfLipReadWordsCurrentlyScored, _totalNumberOfScorableLipReadWords);
            }
        }

        /// <summary>
        /// The percentage goes straight to the panel; an unchanged value is skipped.
        /// </summary>
        public int LipReadScorePercentage
        {
            set
            {
                if (value == _lipReadScorePercentage)
                {
                    return;
                }
                _lipReadScorePercentage = value;
                LipReadVm.SetScorePercentageText(value);
            }
        }

        /// <summary>
        /// Not cached, so every write reaches the panel, even an unchanged name.
        /// </summary>
        public string CurrentLipReadListName
        {
            set { LipReadVm.ListText = value; }
        }

        public ICommand Increase1OctaveCommand
        {
            get { return GetValue<ICommand>("Increase1OctaveCommand"); }
            set { SetValue("Increase1OctaveCommand", value); }
        }

        /// <summary>
        /// Raises the octave-up event. Listeners join through the EventHandler overload of
        /// AddButtonEventListener with IncreaseOctaveButton and Click.
        /// </summary>
        private void Increase1OctaveCommandExecute()
        {
            Increase1OctaveEventHandler(this, EventArgs.Empty);
        }

        public bool ShowIncrease1OctaveButton
        {
            get
            {
                return GetValue<bool>("ShowIncrease1OctaveButton");
            }
            private set
            {
                SetValue("ShowIncrease1OctaveButton", value);
            }
        }

        public bool EnableIncrease1OctaveButton
        {
            get
            {
                return GetValue<bool>("EnableIncrease1OctaveButton");
            }
            private set
            {
                SetValue("EnableIncrease1OctaveButton", value);
            }
        }

        /// <summary>
        /// Changes only the enabled state; in tinnitus, visibility is set through
        /// SetButtonVisibility.
        /// </summary>
        public void EnableOrDisableButtonUp(bool enable)
        {
            EnableIncrease1OctaveButton = enable;
        }

        public ICommand Decrease1OctaveCommand
        {
            get { return GetValue<ICommand>("Decrease1OctaveCommand"); }
            set { SetValue("Decrease1OctaveCommand", value); }
        }

        private void Decrease1OctaveCommandExecute()
        {
            Decrease1OctaveEventHandler(this, EventArgs.Empty);
        }

        public bool ShowDecrease1OctaveButton
        {
            get
            {
                return GetValue<bool>("ShowDecrease1OctaveButton");
            }
            private set
            {
                SetValue("ShowDecrease1OctaveButton", value);
            }
        }

        public bool EnableDecrease1OctaveButton
        {
            get
            {
                return GetValue<bool>("EnableDecrease1OctaveButton");
            }
            private set
            {
                SetValue("EnableDecrease1OctaveButton", value);
            }
        }

        public void EnableOrDisableButtonDown(bool enable)
        {
            EnableDecrease1OctaveButton = enable;
        }

        /// <summary>
        /// Shows or hides single buttons directly. Tinnitus is checked first and handles only the
        /// octave buttons, while _isMads handles the channel-2 store and channel-1 present buttons.
        /// Any other mode ignores the call. The _isMads flags are overwritten at the next
        /// UpdateButtonsVisibility, which resets all buttons.
        /// </summary>
        public void SetButtonVisibility(ButtonId buttonId, bool showOrHide)
        {
            if (_isTinnitus)
            {
                SetButtonVisibilityTinnitus(buttonId, showOrHide);
            }
            else if (_isMads)
            {
                SetButtonVisibilityMads(buttonId, showOrHide);
            }
        }

        private void SetButtonVisibilityTinnitus(ButtonId buttonId, bool showOrHide)
        {
            switch (buttonId)
            {
                case ButtonId.IncreaseOctaveButton:
                    {
                        ShowIncrease1OctaveButton = showOrHide;
                        break;
                    }
                case ButtonId.DecreaseOctaveButton:
                    {
                        ShowDecrease1OctaveButton = showOrHide;
                        break;
                    }
            }
        }

        private void SetButtonVisibilityMads(ButtonId buttonId, bool showOrHide)
        {
            switch (buttonId)
            {
                case ButtonId.Channel2StoreButton :
                    {
                        IsChannel2StoreButtonVisible = showOrHide;
                        break;
                    }
                case ButtonId.Channel1StimulusButton:
                    {
                        IsChannel1PresentButtonVisible = showOrHide;
                        break;
                    }
            }
        }

        /// <summary>
        /// Same as Frequency with the label flag set to true.
        /// </summary>
        public void SetFrequency(string value)
        {
            Frequency(value, true);
        }

    }
}
