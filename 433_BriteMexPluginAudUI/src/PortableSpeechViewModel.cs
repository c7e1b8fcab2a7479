/*
 * Drives a two-speaker free-field speech calibration from a WPF view by sending requests to the
 * host through the Command event. A run starts with the stimulus, which the user levels with the
 * increase and decrease commands. Accepting it stores that offset on the selected channel's
 * calibration and switches to weighted noise 10 units quieter. Accepting the noise stores its
 * offset and a time stamp, then stops playback. Nested command classes hold a reference to the
 * view model and re-query CanExecute whenever State or CurrentCalibrationType changes through the
 * private StateChanged event.
 */
using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Utility;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace BriteMex.Plugin.Aud.UI
{
    // The WPF command: BriteMex.Plugin.ICommand (an outer namespace) would be found first.
    using ICommand = System.Windows.Input.ICommand;

    /// <summary>
    /// Deriving from DependencyObject lets the registered properties below notify bindings through
    /// WPF itself, so INotifyPropertyChanged is used only for State.
    /// </summary>
    public class PortableSpeechViewModel : DependencyObject, INotifyPropertyChanged
    {
        /// <summary>
        /// The host handles every device request: mode changes, configuration and volume
        /// adjustments all leave the view model as CPCommandDescriptor payloads on this event.
        /// </summary>
        public event EventHandler<EventArgs<CPCommandDescriptor>> Command;

        /// <summary>
        /// Raises Command synchronously on the calling thread; with no subscriber the request is
        /// silently dropped.
        /// </summary>
        void OnCommand(CPCommandDescriptor commandDescriptor)
        {
            if (Command != null)
                Command(this, new EventArgs<CPCommandDescriptor>(commandDescriptor));
        }

        /// <summary>
        /// Initial becomes Changed through the configuration command, Playing while a tone or noise
        /// is presented, and Stopped after any stop.
        /// </summary>
        public enum StateValues { Initial, Changed, Playing, Stopped }
        /// <summary>
        /// The steps are meant to be reached in declaration order; SetOverallCalibrationState
        /// advances only from the preceding step, except that Speaker1StimulusCalibrated can be
        /// entered from any state.
        /// </summary>
        public enum OverallCalibrationStateValues { Initial, Speaker1StimulusCalibrated, Speaker1MaskingCalibrated, Speaker2StimulusCalibrated, Speaker2MaskingCalibrated}

        /// <summary>
        /// Offsets are clamped to the range MinOffset to MaxOffset, which in relative terms is
        /// NominelValue - 180 = -80.5 up to NominelValue - 40 = 59.5.
        /// </summary>
        internal const double MaxOffset = 180.0;
        internal const double MinOffset = 40.0;
        /// <summary>
        /// Offset and relative level both satisfy offset + relative = NominelValue, so the same
        /// subtraction converts either way.
        /// </summary>
        internal const double NominelValue = 99.5;
        /// <summary>
        /// Relative level used when a calibration run starts; it corresponds to an offset of 99.5 -
        /// (-50) = 149.5.
        /// </summary>
        internal const double StartValue = -50.0;

        public static readonly DependencyProperty SpeakerOutputSelectedProperty = DependencyProperty.Register("SpeakerOutputSelected", typeof(bool), typeof(PortableSpeechViewModel), new PropertyMetadata(false));

        public static readonly DependencyProperty LineOutputSelectedProperty = DependencyProperty.Register("LineOutputSelected", typeof(bool), typeof(PortableSpeechViewModel), new PropertyMetadata(false));

        public static readonly DependencyProperty LeftChannelSelectedProperty = DependencyProperty.Register("LeftChannelSelected", typeof(bool), typeof(PortableSpeechViewModel), new PropertyMetadata(false));

        public static readonly DependencyProperty RightChannelSelectedProperty = DependencyProperty.Register("RightChannelSelected", typeof(bool), typeof(PortableSpeechViewModel), new PropertyMetadata(false));

        public static readonly DependencyProperty LockStimulusToSpeaker1Property = DependencyProperty.Register("LockStimulusToSpeaker1", typeof(bool), typeof(PortableSpeechViewModel), new PropertyMetadata(false));

        /// <summary>
        /// Starts with the start caption; the State setter swaps it between start and stop text.
        /// </summary>
        public static readonly DependencyProperty ToggleCalibrationButtonTextProperty = DependencyProperty.Register("ToggleCalibrationButtonText", typeof(string), typeof(PortableSpeechViewModel), new PropertyMetadata(WpfStringResource.strBtnStartCalibration));
        public static readonly DependencyProperty CalibrationStepInformationProperty = DependencyProperty.Register("CalibrationStepInformation", typeof(string), typeof(PortableSpeechViewModel), new PropertyMetadata(WpfStringResource.strReadyForCalibration));
        public static readonly DependencyProperty CalibrationAdjustmentInformationProperty = DependencyProperty.Register("CalibrationAdjustmentInformation", typeof(string), typeof(PortableSpeechViewModel));
        public static readonly DependencyProperty Speaker1InformationProperty = DependencyProperty.Register("Speaker1Information", typeof(string), typeof (PortableSpeechViewModel));
        public static readonly DependencyProperty Speaker2InformationProperty = DependencyProperty.Register("Speaker2Information", typeof(string), typeof(PortableSpeechViewModel));
        /// <summary>
        /// The slider value shown to the user; only its offset form, NominelValue - RelativeLevel,
        /// is sent to the host.
        /// </summary>
        public static readonly DependencyProperty RelativeLevelProperty = DependencyProperty.Register("RelativeLevel", typeof(double), typeof(PortableSpeechViewModel), new PropertyMetadata(StartValue));

        /// <summary>
        /// Defaults to true so that, with no other orientation chosen, the orientation reads as
        /// Degree0.
        /// </summary>
        public static readonly DependencyProperty Degree0SelectedProperty = DependencyProperty.Register("Degree0Selected", typeof(bool), typeof(PortableSpeechViewModel), new PropertyMetadata(true));

        public static readonly DependencyProperty Degree45SelectedProperty = DependencyProperty.Register("Degree45Selected", typeof(bool), typeof(PortableSpeechViewModel), new PropertyMetadata(false));

        public static readonly DependencyProperty Degree90SelectedProperty = DependencyProperty.Register("Degree90Selected", typeof(bool), typeof(PortableSpeechViewModel), new PropertyMetadata(false));

        public event PropertyChangedEventHandler PropertyChanged;
        private PortableSpeechViewModel.StateValues _state;
        private PortableSpeechViewModel.OverallCalibrationStateValues _overallCalibrationState;
        /// <summary>
        /// The output selection the current calibration belongs to, compared in
        /// OutputSelectionChangedCommandImpl to detect a change that invalidates it.
        /// </summary>
        private FreeFieldOutputSelection _freeFieldOutputSelection;
        private CalibrationType _currentCalibrationType;

        public bool SpeakerOutputSelected
        {
            get { return (bool)GetValue(SpeakerOutputSelectedProperty); }
            set { SetValue(SpeakerOutputSelectedProperty, value); }
        }

        public bool LineOutputSelected
        {
            get { return (bool)GetValue(LineOutputSelectedProperty); }
            set { SetValue(LineOutputSelectedProperty, value); }
        }

        public bool LeftChannelSelected
        {
            get { return (bool)GetValue(LeftChannelSelectedProperty); }
            set { SetValue(LeftChannelSelectedProperty, value); }
        }

        public bool RightChannelSelected
        {
            get { return (bool)GetValue(RightChannelSelectedProperty); }
            set { SetValue(RightChannelSelectedProperty, value); }
        }

        public bool LockStimulusToSpeaker1
        {
            get { return (bool)GetValue(LockStimulusToSpeaker1Property); }
            set { SetValue(LockStimulusToSpeaker1Property, value); }
        }

        public string ToggleCalibrationButtonText
        {
            get { return (string)GetValue(ToggleCalibrationButtonTextProperty); }
            set { SetValue(ToggleCalibrationButtonTextProperty, value); }
        }

        public string CalibrationStepInformation
        {
            get { return (string)GetValue(CalibrationStepInformationProperty); }
            set { SetValue(CalibrationStepInformationProperty, value); }
        }

        public string CalibrationAdjustmentInformation
        {
            get { return (string)GetValue(CalibrationAdjustmentInformationProperty); }
            set { SetValue(CalibrationAdjustmentInformationProperty, value); }
        }

        public string Speaker1Information
        {
            get { return (string)GetValue(Speaker1InformationProperty); }
            set { SetValue(Speaker1InformationProperty, value); }
        }

        public string Speaker2Information
        {
            get { return (string)GetValue(Speaker2InformationProperty); }
            set { SetValue(Speaker2InformationProperty, value); }
        }

        public double RelativeLevel
        {
            get { return (double)GetValue(RelativeLevelProperty); }
            set { SetValue(RelativeLevelProperty, value); }
        }

        public bool Degree0Selected
        {
            get { return (bool)GetValue(Degree0SelectedProperty); }
            set { SetValue(Degree0SelectedProperty, value); }
        }

        public bool Degree45Selected
        {
            get { return (bool)GetValue(Degree45SelectedProperty); }
            set { SetValue(Degree45SelectedProperty, value); }
        }

        public bool Degree90Selected
        {
            get { return (bool)GetValue(Degree90SelectedProperty); }
            set { SetValue(Degree90SelectedProperty, value); }
        }

        /// <summary>
        /// Neither field is ever reassigned, so the property getters always return these instances
        /// and edits made through them persist.
        /// </summary>
        private ChannelCalibration _leftChannelCalibration = new ChannelCalibration();
        private ChannelCalibration _rightChannelRightCalibration = new ChannelCalibration();

        public ChannelCalibration LeftChannelCalibration
        {
            get
            {
                return _leftChannelCalibration;
            }
            // Passes the incoming value to Initialize on the held instance instead of replacing
            // the reference, then refreshes the speaker label from the incoming value.
            set
            {
                _leftChannelCalibration.Initialize(value);
                Speaker1Information = GetSpeakerInformationString(1, value);
            }
        }

        public ChannelCalibration RightChannelCalibration
        {
            get
            {
                return _rightChannelRightCalibration;
            }
            set
            {
                _rightChannelRightCalibration.Initialize(value);
                Speaker2Information = GetSpeakerInformationString(2, value);
            }
        }

        /// <summary>
        /// Builds the label text from the calibration state: expired and missing calibrations both
        /// show strExpired, and muted ones show strMuted. Any other state shows only the time of
        /// day of CalibrationTimeStamp, not its date.
        /// </summary>
        private string GetSpeakerInformationString(int speakerNo, ChannelCalibration channelCalibration)
        {
            string dateString;
            if (channelCalibration.CalibrationState == PortableChannelCalibrationState.ExpiredCalibration || channelCalibration.CalibrationState == PortableChannelCalibrationState.NoCalibration)
                dateString = WpfStringResource.strExpired;
            else if (channelCalibration.CalibrationState == PortableChannelCalibrationState.Muted)
                dateString = WpfStringResource.strMuted;
            else
                dateString = channelCalibration.CalibrationTimeStamp.ToShortTimeString();
            // For speaker 2 muted this yields strSpeaker, a space, "2", a space, then strMuted in
            // parentheses.
            return string.Format("{0} {1} ({2})", WpfStringResource.strSpeaker, speakerNo, dateString);
        }

        /// <summary>
        /// RightChannelSelected is not consulted; any time the left flag is false, the right ear is
        /// used.
        /// </summary>
        internal Channel SelectedChannel
        {
            get { return LeftChannelSelected ? Channel.LeftEar : Channel.RightEar; }
        }

        public RetSplStandard RetSplStandard
        {
            get;
            set;
        }

        /// <summary>
        /// Checks the flags in order 0, 45, 90, and the first one set wins; with none set, it falls
        /// back to Degree0.
        /// </summary>
        public PatientOrientation SelectedPatientOrientation
        {
            get
            {
                if (Degree0Selected)
                    return PatientOrientation.Degree0;
                if (Degree45Selected)
                    return PatientOrientation.Degree45;
                if (Degree90Selected)
                    return PatientOrientation.Degree90;
                return PatientOrientation.Degree0;
            }
            // Sets each of the three flags, so assigning a value outside the three orientations
            // clears all of them and the getter then reports Degree0.
            set
            {
                Degree0Selected = (value == PatientOrientation.Degree0);
                Degree45Selected = (value == PatientOrientation.Degree45);
                Degree90Selected = (value == PatientOrientation.Degree90);
            }
        }

        /// <summary>
        /// The getter reads only LineOutputSelected, so anything other than line output reads back
        /// as Speaker_Nr_1.
        /// </summary>
        public FreeFieldOutputSelection SelectedOutput
        {
            get
            {
                return LineOutputSelected ? FreeFieldOutputSelection.LineOutput : FreeFieldOutputSelection.Speaker_Nr_1;
            }
            set
            {
                LineOutputSelected = value == FreeFieldOutputSelection.LineOutput;
                SpeakerOutputSelected = value == FreeFieldOutputSelection.Speaker_Nr_1;
                // Also records the value as the output the calibration belongs to, so assigning
                // here never triggers the redo warning in OutputSelectionChangedCommandImpl.
                FreeFieldOutputSelection = value;
            }
        }

        /// <summary>
        /// Assigning the current value does nothing; a real change updates the button caption and
        /// re-evaluates every command's CanExecute before notifying bindings.
        /// </summary>
        public StateValues State
        {
            get { return _state; }
            set
            {
                if (value != _state)
                {
                    _state = value;
                    if (_state == StateValues.Playing)
                        ToggleCalibrationButtonText = WpfStringResource.strBtnStopCalibration;
                    else
                        ToggleCalibrationButtonText = WpfStringResource.strBtnStartCalibration;

                    // Each CommandBase instance listens here and raises CanExecuteChanged, which
                    // is how Playing enables the level and accept commands and disables output
                    // changes.
                    if (StateChanged != null)
                        StateChanged(this, EventArgs.Empty);
                    
                   
                    // The only PropertyChanged notification in the class, because State is a plain
                    // field rather than a dependency property.
                    NotifyPropertyChanged("State");
                }
            }
        }
        
        private event EventHandler StateChanged;

        /// <summary>
        /// Plain storage without notifications; OkCommand sees a new value only when WPF next
        /// re-queries CanExecute.
        /// </summary>
        public OverallCalibrationStateValues OverallCalibrationState
        {
            get
            {
                return _overallCalibrationState;
            }
            set
            {
                _overallCalibrationState = value;            
            }
        }
        public FreeFieldOutputSelection FreeFieldOutputSelection
        {
            get
            {
                return _freeFieldOutputSelection;
            }

            // Writable from outside only indirectly, via the SelectedOutput setter or
            // SetOverallCalibrationState.
            private set
            {
                _freeFieldOutputSelection = value;
            }
        }

        /// <summary>
        /// Advances the overall progress by one step for an accepted channel and calibration type.
        /// For example, from Initial, LeftEar with Signal gives Speaker1StimulusCalibrated, and a
        /// later LeftEar with Weightned_Noise gives Speaker1MaskingCalibrated. A right-ear step
        /// taken before both left steps changes nothing.
        /// </summary>
        public void SetOverallCalibrationState(Channel channel, CalibrationType calibrationType, FreeFieldOutputSelection outputSelection)
        {
            var oldState = _overallCalibrationState;
            // This first check has no state condition, so accepting a left stimulus again restarts
            // progress at step one even after later steps were reached.
            if (channel == Channel.LeftEar && calibrationType == CalibrationType.Signal)
                _overallCalibrationState = OverallCalibrationStateValues.Speaker1StimulusCalibrated;
            if (channel == Channel.LeftEar && calibrationType == CalibrationType.Weightned_Noise && _overallCalibrationState == OverallCalibrationStateValues.Speaker1StimulusCalibrated)
                _overallCalibrationState = OverallCalibrationStateValues.Speaker1MaskingCalibrated;
            if (channel == Channel.RightEar && calibrationType == CalibrationType.Signal && _overallCalibrationState == OverallCalibrationStateValues.Speaker1MaskingCalibrated)
                _overallCalibrationState = OverallCalibrationStateValues.Speaker2StimulusCalibrated;
            if (channel == Channel.RightEar && calibrationType == CalibrationType.Weightned_Noise && _overallCalibrationState == OverallCalibrationStateValues.Speaker2StimulusCalibrated)
                _overallCalibrationState = OverallCalibrationStateValues.Speaker2MaskingCalibrated;
            // The output selection is recorded only when a step was actually taken, tying it to
            // the calibration progress.
            if (oldState != _overallCalibrationState)
                _freeFieldOutputSelection = outputSelection;
        }

        /// <summary>
        /// Changing the type also raises StateChanged, so commands re-query CanExecute between the
        /// stimulus and noise phases.
        /// </summary>
        internal CalibrationType CurrentCalibrationType
        {
            get { return _currentCalibrationType; }
            set
            {
                if (value != _currentCalibrationType)
                {
                    _currentCalibrationType = value;

                    if (StateChanged != null)
                        StateChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Raised only from the State setter; dependency properties notify through WPF.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private ICommand _helpCommand;
        /// <summary>
        /// Every command property creates its instance on first access and then returns the same
        /// one, so a binding keeps a single subscriber to StateChanged.
        /// </summary>
        public ICommand HelpCommand
        {
            get { return _helpCommand ?? (_helpCommand = new HelpCommandImpl(this)); }
        }

        private ICommand _outputSelectionChangedCommand;

        public ICommand OutputSelectionChangedCommand
        {
            get { return _outputSelectionChangedCommand ?? (_outputSelectionChangedCommand = new OutputSelectionChangedCommandImpl(this)); }
        }

        private ICommand _configurationChangedCommand;

        public ICommand ConfigurationChangedCommand
        {
            get { return _configurationChangedCommand ?? (_configurationChangedCommand = new ConfigurationChangedCommandImpl(this)); }
        }
        
        private ICommand _toggleCalibrationCommand;

        public ICommand ToggleCalibrationCommand
        {
            // The start level is fixed at creation, so every run begins at StartValue regardless
            // of where the previous run ended.
            get { return _toggleCalibrationCommand ?? (_toggleCalibrationCommand = new ToggleCalibrationCommandImpl(this, StartValue)); }
        }

        /// <summary>
        /// Requests calibration mode on from the current selections: output, calibration type,
        /// RetSplStandard, orientation and channel. Callers set CurrentCalibrationType before
        /// calling, which decides whether stimulus or noise is played.
        /// </summary>
        private void StartCalibration()
        {
            // Relative path under the installation base directory; the same tone file is passed
            // for both the stimulus and noise phases.
            string signalSoundFile = "CalibrationSounds\\Warble1kTone.wav";
            string path = System.IO.Path.Combine(InstalledInfo.BaseDirectory, signalSoundFile);
            OnCommand(new CPCommandDescriptor(CPCommandID.In_Free_Field_SetCalibrationMode, new CalibrationSettings(true, path, this.SelectedOutput, this.CurrentCalibrationType, this.RetSplStandard, this.SelectedPatientOrientation), this.SelectedChannel));
        }

        private ICommand _stopCalibrationCommand;

        public ICommand StopCalibrationCommand
        {
            get { return _stopCalibrationCommand ?? (_stopCalibrationCommand = new StopCalibrationCommandImpl(this)); }
        }

        private ICommand _acceptSignalCalibrationCommand;

        public ICommand AcceptSignalCalibrationCommand
        {
            get { return _acceptSignalCalibrationCommand ?? (_acceptSignalCalibrationCommand = new AcceptSignalCalibrationCommandImpl(this)); }
        }

        private ICommand _increaseLevelCommand;

        public ICommand IncreaseLevelCommand
        {
            get { return _increaseLevelCommand ?? (_increaseLevelCommand = new IncreaseLevelCommandImpl(this)); }
        }

        private ICommand _decreaseLevelCommand;

        public ICommand DecreaseLevelCommand
        {
            get { return _decreaseLevelCommand ?? (_decreaseLevelCommand = new DecreaseLevelCommandImpl(this)); }
        }

        private ICommand _okCommandCommand;

        public ICommand OkCommand
        {
            get { return _okCommandCommand ?? (_okCommandCommand = new OkCommandImpl(this)); }
        }

        private ICommand _closingCommandCommand;

        public ICommand ClosingCommand
        {
            get
            {
                return _closingCommandCommand ?? (_closingCommandCommand = new ClosingCommandImpl(this));
            }
        }

        /// <summary>
        /// Sets the initial radio selections to line output, left ear and 0 degrees, so
        /// SelectedOutput and SelectedChannel start well defined.
        /// </summary>
        public PortableSpeechViewModel()
            : base()
        {
            LineOutputSelected = true;
            LeftChannelSelected = true;
            Degree0Selected = true;
            ToggleCalibrationButtonText = WpfStringResource.strBtnStartCalibration;
        }       

        /// <summary>
        /// Opens the help topic for this screen; the namespace and keyword are read once when the
        /// command is created.
        /// </summary>
        sealed class HelpCommandImpl : CommandBaseNoParams
        {
            string helpNamespace;
            string helpKeyword;

            internal HelpCommandImpl(PortableSpeechViewModel viewModel)
                : base(viewModel)
            {
                helpNamespace = HelpNamespaceProvider.HelpNamespace;
                helpKeyword = HelpInfo.PortableSoundfieldAudiometryHelp;
            }

            protected internal override bool CanExecute()
            {
                return true;
            }

            protected internal override void Execute()
            {
                ShowHelp(null);
            }
            /// <summary>
            /// Passes a null HelpEventArgs because the help is opened by command rather than by a
            /// help key event.
            /// </summary>
            void ShowHelp(System.Windows.Forms.HelpEventArgs hlpevent)
            {
                HelpLogger.ShowHelp(this.ToString(), helpNamespace, helpKeyword, hlpevent);
            }         
        }

        /// <summary>
        /// Runs when the user picks another output and guards an existing left-channel calibration
        /// against being silently invalidated.
        /// </summary>
        sealed class OutputSelectionChangedCommandImpl : CommandBase
        {
            internal OutputSelectionChangedCommandImpl(PortableSpeechViewModel viewModel)
                : base(viewModel)
            {
            }

            /// <summary>
            /// Changing output is blocked while a signal is playing.
            /// </summary>
            protected internal override bool CanExecute(object outputSelection)
            {
                return _viewModel.State != StateValues.Playing;
            }

            protected internal override void Execute(object outputSelection)
            {
                FreeFieldOutputSelection selection = (FreeFieldOutputSelection)outputSelection;
                // Warns only when the left channel holds a good calibration and the new choice
                // differs from the output it was made for; otherwise the selection is simply
                // accepted.
                if (_viewModel.LeftChannelCalibration.CalibrationState == PortableChannelCalibrationState.GoodCalibration && selection != _viewModel.FreeFieldOutputSelection)
                {
                   // On OK, both channel calibrations are reset to empty instances, and the
                   // overall progress and State return to Initial.
                   if (ExceptionHandler.ShowWarningDialogWpf(WpfStringResource.strRedoCalibration, Guid.Empty, System.Windows.MessageBoxButton.OKCancel, false) == MessageBoxResult.OK)
                    {
                        _viewModel.LeftChannelCalibration = new ChannelCalibration();
                        _viewModel.RightChannelCalibration = new ChannelCalibration();
                        _viewModel.OverallCalibrationState = OverallCalibrationStateValues.Initial;
                        _viewModel.State = StateValues.Initial;
                    }
                    else
                    {
                        // On Cancel, restores the radio buttons to the output the calibration
                        // belongs to.
                        _viewModel.SelectedOutput = _viewModel.FreeFieldOutputSelection;
                        return;
                    }
                }
            }
        }

        sealed class ConfigurationChangedCommandImpl : CommandBaseNoParams
        {
            internal ConfigurationChangedCommandImpl(PortableSpeechViewModel viewModel)
                : base(viewModel)
            {
            }

            protected internal override bool CanExecute()
            {
                return true;
            }

            /// <summary>
            /// Marks the first configuration edit only; Playing and Stopped are left untouched.
            /// </summary>
            protected internal override void Execute()
            {
                if(_viewModel.State == StateValues.Initial)
                    _viewModel.State = StateValues.Changed;
            }
        }

        /// <summary>
        /// One button both starts a run from the stimulus phase and, while playing, stops it.
        /// </summary>
        sealed class ToggleCalibrationCommandImpl : CommandBaseNoParams
        {
            double _startLevel;

            internal ToggleCalibrationCommandImpl(PortableSpeechViewModel viewModel, double startLevel)
                : base(viewModel)
            {
                _startLevel = startLevel;
            }

            protected internal override bool CanExecute()
            {
                return true;
            }

            protected internal override void Execute()
            {
                if (_viewModel.State != StateValues.Playing)
                {                 
                    _viewModel.CalibrationStepInformation = WpfStringResource.strPresentingStimulus;
                    _viewModel.CalibrationAdjustmentInformation = WpfStringResource.strAdjustOffset;
                    // The host receives this new configuration object through the synchronous
                    // Command event, and RetSplStandard is read back from it only after the event
                    // returns, so the order matters.
                    var portableSpeechConfiguration = new PortableSpeechConfiguration();
                    _viewModel.OnCommand(new CPCommandDescriptor(CPCommandID.Configuration_Set, portableSpeechConfiguration, _viewModel.SelectedChannel));
                    _viewModel.RetSplStandard = portableSpeechConfiguration.RetSplStandard;
                    // Reset the level and type first, because the level command that follows sends
                    // the offset and type to the host; at -50 it sends offset 149.5 with Signal.
                    _viewModel.RelativeLevel = _startLevel;
                    _viewModel.CurrentCalibrationType = CalibrationType.Signal;
                    // Calls Execute directly, bypassing CanExecute, which would be false here
                    // because State is not yet Playing.
                    new SetCurrentLevelCommandImpl(_viewModel).Execute();
                    _viewModel.StartCalibration();                  
                    // Set last so button text and CanExecute changes follow once the host has been
                    // told to play.
                    _viewModel.State = StateValues.Playing;
                }
                else
                {
                    // Stopping restores the ready text and clears the adjustment hint before the
                    // stop request.
                    _viewModel.CalibrationStepInformation = WpfStringResource.strReadyForCalibration;
                    _viewModel.CalibrationAdjustmentInformation = string.Empty;                   
                    new StopCalibrationCommandImpl(_viewModel).Execute();                    
                }
            }
        }

        /// <summary>
        /// Sends calibration mode off with fixed output, type and channel values, then marks the
        /// run Stopped; CurrentCalibrationType is left as it was until the next start.
        /// </summary>
        sealed class StopCalibrationCommandImpl : CommandBaseNoParams
        {
            internal StopCalibrationCommandImpl(PortableSpeechViewModel viewModel)
                : base(viewModel)
            {
            }

            protected internal override bool CanExecute()
            {
                return _viewModel.State == StateValues.Playing;
            }

            protected internal override void Execute()
            {
                // Only the first argument, false, differs in meaning from StartCalibration; the
                // path is null because nothing is played.
                _viewModel.OnCommand(new CPCommandDescriptor(CPCommandID.In_Free_Field_SetCalibrationMode, new CalibrationSettings(false, null, FreeFieldOutputSelection.Speaker_Nr_1, CalibrationType.Signal, _viewModel.RetSplStandard, _viewModel.SelectedPatientOrientation), Channel.LeftEar));
                _viewModel.State = StateValues.Stopped;
            }
        }

        /// <summary>
        /// Accepts the level of the current phase: stimulus acceptance moves on to noise, and noise
        /// acceptance finishes the channel.
        /// </summary>
        sealed class AcceptSignalCalibrationCommandImpl : CommandBaseNoParams
        {
            internal AcceptSignalCalibrationCommandImpl(PortableSpeechViewModel viewModel)
                : base(viewModel)
            {
            }

            protected internal override bool CanExecute()
            {
                return _viewModel.State == StateValues.Playing;
            }

            protected internal override void Execute()
            {
                // Calibration values are written onto the held channel instance, so they persist
                // without reassigning the property.
                ChannelCalibration channelCalibration = _viewModel.SelectedChannel == Channel.LeftEar ? _viewModel.LeftChannelCalibration : _viewModel.RightChannelCalibration;
                // Progress is updated with the type being accepted, before the switch changes it
                // to the next phase.
                _viewModel.SetOverallCalibrationState(_viewModel.SelectedChannel, _viewModel.CurrentCalibrationType, _viewModel.SelectedOutput);
                switch (_viewModel.CurrentCalibrationType)
                {
                    case CalibrationType.Signal:
                        _viewModel.CalibrationStepInformation = WpfStringResource.strPresentingMaskingSignal;
                        _viewModel.CalibrationAdjustmentInformation = WpfStringResource.strAdjustOffset;
                        // Example: a relative level of -45 stores a stimulus offset of 99.5 -
                        // (-45) = 144.5.
                        channelCalibration.SpeechCalibrationOffset = GetOffsetValue(_viewModel.RelativeLevel);
                        _viewModel.CurrentCalibrationType = CalibrationType.Weightned_Noise;
                        // The noise phase starts 10 below the accepted stimulus level; the level
                        // command then clamps it, so an accepted -75 becomes -85 and is raised to
                        // -80.5.
                        _viewModel.RelativeLevel = _viewModel.RelativeLevel - 10.0;
                        new SetCurrentLevelCommandImpl(_viewModel).Execute();
                        _viewModel.StartCalibration();
                        break;
                    case CalibrationType.Weightned_Noise:
                        _viewModel.CalibrationStepInformation = WpfStringResource.strReadyForCalibration;
                        _viewModel.CalibrationAdjustmentInformation = string.Empty;
                        channelCalibration.SpeechWeightedNoiseCalibrationOffset = GetOffsetValue(_viewModel.RelativeLevel);
                        // The time stamp is set only after both offsets are stored, and the label
                        // is rebuilt right after so it shows the new time.
                        channelCalibration.CalibrationTimeStamp = DateTime.Now;
                        if (_viewModel.SelectedChannel == Channel.LeftEar)
                            _viewModel.Speaker1Information = _viewModel.GetSpeakerInformationString(1, channelCalibration);
                        else
                            _viewModel.Speaker2Information = _viewModel.GetSpeakerInformationString(2, channelCalibration);
                        // Finishing the noise phase ends the run; a new start begins again with
                        // the stimulus.
                        new StopCalibrationCommandImpl(_viewModel).Execute();
                        break;
                }
            }
        }

        sealed class IncreaseLevelCommandImpl : LevelCommandBase
        {
            internal IncreaseLevelCommandImpl(PortableSpeechViewModel viewModel)
                : base(viewModel)
            {
            }

            /// <summary>
            /// Raises the level by 2.5 with Shift alone held, otherwise by 0.5, capped at 59.5
            /// (offset 40); for example, 59.2 + 0.5 gives 59.5.
            /// </summary>
            protected internal override double NewLevel(double currentLevel)
            {
                double changeValue;
                // Requires Shift alone: Shift combined with another modifier uses the small step.
                if (Keyboard.Modifiers == ModifierKeys.Shift)
                    changeValue = 2.5;
                else
                    changeValue = 0.5;
                return Math.Min(currentLevel + changeValue, GetRelativeValue(MinOffset));
            }
        }

        sealed class DecreaseLevelCommandImpl : LevelCommandBase
        {
            internal DecreaseLevelCommandImpl(PortableSpeechViewModel viewModel)
                : base(viewModel)
            {
            }

            protected internal override double NewLevel(double currentLevel)
            {
              
                double changeValue;
                if (Keyboard.Modifiers == ModifierKeys.Shift)
                    changeValue = 2.5;
                else
                    changeValue = 0.5;
                // Lowers by the same steps, floored at -80.5 (offset 180); for example, -80.0 -
                // 2.5 = -82.5 becomes -80.5.
                return Math.Max(currentLevel = currentLevel - changeValue, GetRelativeValue(MaxOffset));
            }
        }

        sealed class SetCurrentLevelCommandImpl : LevelCommandBase
        {

            internal SetCurrentLevelCommandImpl(PortableSpeechViewModel viewModel)
                : base(viewModel)
            {
            }

            protected internal override double NewLevel(double currentLevel)
            {
                // Leaves the level unchanged but clamps it into -80.5 to 59.5 before sending it,
                // used whenever a phase starts.
                return Math.Max(Math.Min(currentLevel, GetRelativeValue(MinOffset)), GetRelativeValue(MaxOffset));
            }
        }

        /// <summary>
        /// Level commands share one Execute: compute the new relative level, store it, and send its
        /// offset with the current type to the host.
        /// </summary>
        abstract class LevelCommandBase : CommandBaseNoParams
        {
            protected internal abstract double NewLevel(double currentLevel);

            internal LevelCommandBase(PortableSpeechViewModel viewModel)
                : base(viewModel)
            {
            }

            protected internal override bool CanExecute()
            {
                return _viewModel.State == StateValues.Playing;
            }

            protected internal override void Execute()
            {
                _viewModel.RelativeLevel = NewLevel(_viewModel.RelativeLevel);
                // The payload pairs the offset, not the relative level, with the calibration type
                // so the host knows which signal to adjust.
                _viewModel.OnCommand(new CPCommandDescriptor(CPCommandID.Playing_AdjustVolume, new Tuple<double, CalibrationType>(GetOffsetValue(_viewModel.RelativeLevel), _viewModel.CurrentCalibrationType), _viewModel.SelectedChannel));
            }

        }

        sealed class OkCommandImpl : CommandBaseNoParams
        {
            internal OkCommandImpl(PortableSpeechViewModel viewModel)
                : base(viewModel)
            {
            }
            /// <summary>
            /// OK is enabled when not playing and either a good left calibration exists with no
            /// progress yet in this session, or a speaker's masking step has just been completed.
            /// </summary>
            protected internal override bool CanExecute()
            {
                return ((_viewModel.OverallCalibrationState == OverallCalibrationStateValues.Initial && _viewModel.LeftChannelCalibration.CalibrationState == PortableChannelCalibrationState.GoodCalibration) ||
                        (_viewModel.OverallCalibrationState == OverallCalibrationStateValues.Speaker1MaskingCalibrated || _viewModel.OverallCalibrationState == OverallCalibrationStateValues.Speaker2MaskingCalibrated)) && _viewModel.State != StateValues.Playing;
            }

            protected internal override void Execute()
            {
            }
        }

        sealed class ClosingCommandImpl : CommandBaseNoParams
        {
            internal ClosingCommandImpl(PortableSpeechViewModel viewModel)
                : base(viewModel)
            {
            }
            protected internal override bool CanExecute()
            {
                return true;
            }

            /// <summary>
            /// Stops playback on close only if a signal is playing, so closing an idle dialog sends
            /// nothing to the host.
            /// </summary>
            protected internal override void Execute()
            {
                StopCalibrationCommandImpl stopCommand = new StopCalibrationCommandImpl(_viewModel);
                if (stopCommand.CanExecute())
                    stopCommand.Execute();
            }
        }
          
        /// <summary>
        /// Converts an offset to a relative level; for example, 40 becomes 59.5.
        /// </summary>
        internal static double GetRelativeValue(double offsetValue)
        {
            return NominelValue - offsetValue;
        }

        /// <summary>
        /// Converts a relative level to an offset; for example, -50 becomes 149.5.
        /// </summary>
        internal static double GetOffsetValue(double relativeValue)
        {
            return NominelValue - relativeValue;
        }

        /// <summary>
        /// Adapts the parameter-taking members to parameterless overrides; any command parameter is
        /// ignored.
        /// </summary>
        internal abstract class CommandBaseNoParams : CommandBase
        {
            protected internal abstract bool CanExecute();
            protected internal abstract void Execute();

            internal CommandBaseNoParams(PortableSpeechViewModel viewModel)
                : base(viewModel)
            {
            }

            protected internal override void Execute(object parameter)
            {
                Execute();
            }

            protected internal override bool CanExecute(object parameter)
            {
                return CanExecute();
            }
        }

        /// <summary>
        /// The ICommand members are implemented explicitly, so nested code calls the internal
        /// abstract CanExecute and Execute, while WPF goes through the interface.
        /// </summary>
        internal abstract class CommandBase : ICommand
        {
            protected internal readonly PortableSpeechViewModel _viewModel;
            protected internal abstract bool CanExecute(object parameter);
            protected internal abstract void Execute(object parameter);

            internal CommandBase(PortableSpeechViewModel viewModel)
            {
                _viewModel = viewModel;
                // Every instance subscribes for the view model's lifetime, including the ones
                // created inline to run a single step.
                _viewModel.StateChanged += _viewModel_StateChanged;
            }

            void _viewModel_StateChanged(object sender, EventArgs e)
            {
                if (_canExecuteChanged != null)
                    _canExecuteChanged(this, EventArgs.Empty);
            }

            /// <summary>
            /// Forwards WPF queries to the command-specific rule, usually a check on State.
            /// </summary>
            bool ICommand.CanExecute(object parameter)
            {
                return CanExecute(parameter);
            }

            private event EventHandler _canExecuteChanged;
            /// <summary>
            /// Exposes the private event as the interface's CanExecuteChanged, raised from the
            /// StateChanged handler above.
            /// </summary>
            event EventHandler ICommand.CanExecuteChanged
            {
                add { _canExecuteChanged += value; }
                remove { _canExecuteChanged -= value; }
            }

            void ICommand.Execute(object parameter)
            {
                Execute(parameter);
            }
        }
    }
}
