/*
 * View model for a play button that turns clicks into start, resume or stop commands on the GUI
 * messenger and sets its shown state from incoming events. Online-value updates, curve lifecycle
 * events and sequence state events drive ButtonState and DisableButton. Sequence state events also
 * keep two running flags, which decide whether a click starts a new measurement or resumes a
 * paused one. The _isSequence flag, fixed at construction, splits behaviour between a sequence
 * button and a single-measurement button, and only the sequence button reacts to reflex pause
 * events. _activeMeasurementType remembers the last measurement type handled, so repeated
 * online-value updates with the same type are ignored.
 */
using Jalvetro.Framework.DialogService.Interface;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DataModel.Interface.ETFP;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.TestModel.Interface.Reflex;
using IxbeVel.Immittance.TestModel.Interface.Sequence;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using System;
using System.Globalization;

namespace IxbeVel.Immittance.Presentation
{
    public class PlayButtonVm : ViewModelBase
    {
        /// <summary>
        /// True while either an auto sequence or a threshold-search/screening sequence is running,
        /// as last reported by SequenceStateChangedEvent.
        /// </summary>
        public bool IsAnySequenceRunning => _isSequenceRunning || _isThresholdSearchOrScreeningSequenceRunning;

        private readonly IGUIMessenger _messenger;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Fixed at construction. It selects the sequence branch in the online-values handler,
        /// decides whether reflex pauses are handled, and sets which shoulder-box setting value
        /// enables this button.
        /// </summary>
        private readonly bool _isSequence;
        private readonly ILogger _logger;
        private readonly bool _handleReflexMeasurementPaused;
        private readonly IOnlineValues _onlineValues;
        private readonly IGeneralMeasurementSettings _generalMeasurementSettings;
        private bool _isSequenceRunning = false;
        private bool _isThresholdSearchOrScreeningSequenceRunning = false;
        /// <summary>
        /// Written by GetUserResponse and read right after it by the reflex pause handler to choose
        /// the remeasure flag.
        /// </summary>
        private JalvetroMessageBoxResult _userResponse;

        /// <summary>
        /// Starts at Idle, so a click before any online-value update sends a start command when no
        /// sequence is running.
        /// </summary>
        private MeasurementType _activeMeasurementType = MeasurementType.Idle;

        public PlayButtonVm(IGUIMessenger messenger, IDialogService dialogService, PlayButtonVmConstructorInfo additionalInfo, ILogger logger, IOnlineValues onlineValues, ISettingsRepository measurementSettingsRepository, string debugString = "No debug string")
        {
            DebugString = debugString;
            _messenger = messenger;
            // InitialButtonState is both the starting state and the state UpdateGuiOnStop returns
            // to.
            InitialButtonState = additionalInfo.InitButtonState;
            ButtonState = InitialButtonState;
            _dialogService = dialogService;
            _logger = logger;
            // The settings are read once here. Later changes to the shoulder-box option arrive
            // through GeneralMeasurementSettingsUpdatedEvent.
            _generalMeasurementSettings = (IGeneralMeasurementSettings)measurementSettingsRepository.GetSettings(GeneralMeasurementSettingModelId.UniqueId);
            _onlineValues = onlineValues;
            _isSequence = additionalInfo.IsSequence;
            _handleReflexMeasurementPaused = additionalInfo.HandleReflexMeasurementPaused;

            StartMeasurementCommand = new DelegateCommand(StartMeasurementCommandExecute);
            StopMeasurementCommand = new DelegateCommand(StopMeasurementCommandExecute);
            // Needs both _isSequence and the settings, so it must run after both are assigned.
            SetEnabledProbePlayButton(_generalMeasurementSettings.StartSequenceFromShoulderBox);

            // Registered last, so every field the handlers read is already set.
            _messenger.Register<ReflexMeasurementPausedEvent>(this, HandleEvent);
            _messenger.Register<ETFPCurveInitializedEvent>(this, HandleEvent);
            _messenger.Register<ETFPCurveAbortedEvent>(this, HandleEvent);
            _messenger.Register<ETFPCurveCompletedEvent>(this, HandleEvent);
            _messenger.Register<OnlineValuesUpdatedEvent>(this, HandleEvent);
            _messenger.Register<SequenceStateChangedEvent>(this, HandleEvent);
            _messenger.Register<GeneralMeasurementSettingsUpdatedEvent>(this, HandleEvent);
        }


        public PlayButtonStateEnum InitialButtonState
        {
            get { return GetValue<PlayButtonStateEnum>(); }
            set { SetValue(value); }
        }

        public PlayButtonStateEnum ButtonState
        {
            get
            {
                return GetValue<PlayButtonStateEnum>();
            }
            set
            {
                // Writes only when the value differs from the current one.
                if (ButtonState != value)
                {
                    SetValue(value);
                }
            }
        }

        public bool DisableButton
        {
            get
            {
                return GetValue<bool>();
            }
            private set
            {
                if (DisableButton != value)
                {
                    SetValue(value);
                }
            }
        } 

        public bool EnabledProbePlayButton
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Returns the button to its initial, enabled look. Curve abort and complete, each sequence
        /// idle state, and online values going Idle or Healthcheck with no sequence running all use
        /// it.
        /// </summary>
        private void UpdateGuiOnStop()
        {
            ButtonState = InitialButtonState;
            DisableButton = false;
        }


        public DelegateCommand StartMeasurementCommand
        {
            get { return GetValue<DelegateCommand>(); }
            private set { SetValue(value); }
        }
        /// <summary>
        /// With no active measurement and no running sequence, sends a start command carrying
        /// _isSequence. Otherwise a Paused button resumes with (false, false) and a
        /// HoldingPreCompensation button resumes with (true, false). Any other state makes the
        /// click do nothing.
        /// </summary>
        private void StartMeasurementCommandExecute()
        {
            if (_activeMeasurementType == MeasurementType.Idle)
            {
                if (IsAnySequenceRunning == false)
                {
                    StartMeasurementCommand startCommand = new StartMeasurementCommand(new TransactionId(), UniqueAggregateId<MeasurementHandlerId>.UniqueId, _isSequence);
                    _messenger.Send(startCommand);
                    return;
                }
            }
            // Example: during an auto sequence the online values report EarCanalTest, so the state
            // is HoldingPreCompensation, and a click sends a resume whose third argument is true.
            var buttonStateSave = ButtonState;
            if (buttonStateSave.Equals(PlayButtonStateEnum.Paused))
            {
                ResumeMeasurementCommand resumeCommand = new ResumeMeasurementCommand(new TransactionId(), UniqueAggregateId<MeasurementHandlerId>.UniqueId, false, false);
                _messenger.Send(resumeCommand);
            }
            else if (buttonStateSave.Equals(PlayButtonStateEnum.HoldingPreCompensation))
            {
                ResumeMeasurementCommand resumeCommand = new ResumeMeasurementCommand(new TransactionId(), UniqueAggregateId<MeasurementHandlerId>.UniqueId, true, false);
                _messenger.Send(resumeCommand);
            }
        }

        public DelegateCommand StopMeasurementCommand
        {
            get { return GetValue<DelegateCommand>(); }
            private set { SetValue(value); }
        }
        /// <summary>
        /// Sends the stop command whatever the current state. The button's look changes later,
        /// through the events that follow.
        /// </summary>
        private void StopMeasurementCommandExecute()
        {
            StopMeasurementCommand stopCommand = new StopMeasurementCommand(new TransactionId(), UniqueAggregateId<MeasurementHandlerId>.UniqueId);
            _messenger.Send(stopCommand);
        }

        /// <summary>
        /// Acts only when the active measurement type differs from the last one handled.
        /// Healthcheck is treated like Idle.
        /// </summary>
        private void HandleEvent(OnlineValuesUpdatedEvent ev)
        {
            if (_onlineValues.ActiveMeasurementType != _activeMeasurementType)
            {
                MeasurementType saveMeasurementType = _onlineValues.ActiveMeasurementType;

                // A real measurement has started or changed. The enabled state and label depend on
                // the button kind and on which sequence is running.
                if (saveMeasurementType != MeasurementType.Idle && saveMeasurementType != MeasurementType.Healthcheck)
                {
                    if (_isSequence)
                    {
                        // During an auto sequence, Preview disables the button and an ear canal
                        // test enables it as HoldingPreCompensation. Any other type leaves the
                        // button as it was.
                        if (_isSequenceRunning)
                        {
                            if (saveMeasurementType == MeasurementType.Preview)
                            {
                                DisableButton = true;
                                ButtonState = InitialButtonState;
                            }
                            else if (saveMeasurementType == MeasurementType.EarCanalTest ||
                                saveMeasurementType.Equals(MeasurementType.EarCanalTestClosedProbe))
                            {
                                DisableButton = false;
                                ButtonState = PlayButtonStateEnum.HoldingPreCompensation;
                            }
						}
                        else if (_isThresholdSearchOrScreeningSequenceRunning)
                        {
                            DisableButton = true;
                            ButtonState = InitialButtonState;
                        }
                        else
                        {
                            DisableButton = true;
                            ButtonState = InitialButtonState;
                        }
                    }
                    else
                    {
                        // A single-measurement button is disabled while an auto sequence runs.
                        // Otherwise it offers Pause for its own measurement.
                        if (_isSequenceRunning)
                        {
                            ButtonState = InitialButtonState;
                            DisableButton = true;
                        }
                        else
                        {
                            ButtonState = PlayButtonStateEnum.Pause;
                            DisableButton = false;
                        }
                    }
                }
                else
                {
					// The type went back to Idle or Healthcheck. The GUI resets only when no
					// sequence is running, so a sequence stays in control of the button between
					// its steps.
					if (IsAnySequenceRunning == false)
					{
						UpdateGuiOnStop();
					}
				}
                // Recorded after the branches, so the next update with the same type is skipped.
                _activeMeasurementType = _onlineValues.ActiveMeasurementType;
            }
        }

        /// <summary>
        /// Only the single-measurement button switches to Pause when a curve starts. The sequence
        /// button follows online values and sequence events instead.
        /// </summary>
        private void HandleEvent(ETFPCurveInitializedEvent ev)
        {
            if(_isSequence == false)
                ButtonState = PlayButtonStateEnum.Pause;
        }

        private void HandleEvent(ETFPCurveAbortedEvent ev)
        {
            UpdateGuiOnStop();
        }

        private void HandleEvent(ETFPCurveCompletedEvent ev)
        {
            UpdateGuiOnStop();
        }

        private void HandleEvent(GeneralMeasurementSettingsUpdatedEvent settings)
        {
            // A null value leaves the current enable state unchanged.
            bool? newStartSequenceFromShoulderBox = settings.StartSequenceFromShoulderBox;
            if (newStartSequenceFromShoulderBox != null)
            {
                SetEnabledProbePlayButton((bool)newStartSequenceFromShoulderBox);
            }
        }

        /// <summary>
        /// The button is enabled when its kind matches the setting. With
        /// StartSequenceFromShoulderBox true, the sequence button is enabled and the
        /// single-measurement button disabled. With false it is the other way round.
        /// </summary>
        private void SetEnabledProbePlayButton(bool startSequenceFromShoulderBox)
        {
            if (_isSequence == startSequenceFromShoulderBox)
            {
                EnabledProbePlayButton = true;
            }
            else
            {
                EnabledProbePlayButton = false;
            }
        }

        /// <summary>
        /// Only the sequence button responds. A NaN level shows Paused and waits for a click, which
        /// resumes with (false, false). A real level asks the user at once and resumes with the
        /// answer as the remeasure flag and true as the last argument.
        /// </summary>
        private void HandleEvent(ReflexMeasurementPausedEvent ev)
        {
            ResumeMeasurementCommand resumeSequence;

            if (_isSequence == false)
            {
                return;
            }
            else if (double.IsNaN(ev.Level))
            {
                ButtonState = PlayButtonStateEnum.Paused;
            }
            else
            {
                GetUserResponse(ev.Level);
                bool doRemeasure;
                // Any answer other than Yes, including No, gives doRemeasure false.
                if (_userResponse == JalvetroMessageBoxResult.Yes)
                {
                    doRemeasure = true;
                }
                else
                {
                    doRemeasure = false;
                }
                resumeSequence = new ResumeMeasurementCommand(new TransactionId(), UniqueAggregateId<MeasurementHandlerId>.UniqueId, doRemeasure, true);
                _messenger.Send(resumeSequence);
            }
        }

        /// <summary>
        /// The level is converted with Convert.ToInt32, which rounds to the nearest integer and
        /// sends halves to the even one, so 95.4 becomes "95" and 84.5 becomes "84". It is
        /// formatted with invariant culture, and the answer goes to _userResponse rather than being
        /// returned.
        /// </summary>
        private void GetUserResponse(double level)
        {
            string levelString = Convert.ToInt32(level).ToString(System.Globalization.CultureInfo.InvariantCulture);
            string message = string.Format(StringResource.ReflexStimulusWarning, levelString);
            _userResponse = _dialogService.ShowWarningMessageBox(StringResource.ReflexStimulusWarningTitle, message, JalvetroMessageBoxButtons.YesNo);
        }

        /// <summary>
        /// Running states set the matching flag without changing the button's look. Each idle state
        /// clears its flag(s) and always resets the GUI. IdleByDefaultState clears both flags. Any
        /// other state is ignored.
        /// </summary>
        private void HandleEvent(SequenceStateChangedEvent ev)
        {
            switch (ev.SequenceState)
            {
                case SequenceStateEnum.AutoSequenceRunning:
                    _isSequenceRunning = true;
                    break;
                case SequenceStateEnum.ThresholdSearchRunning:
                    _isThresholdSearchOrScreeningSequenceRunning = true;
                    break;
                case SequenceStateEnum.AutoSequenceIdle:
                    _isSequenceRunning = false;
                    UpdateGuiOnStop();
                    break;
                case SequenceStateEnum.ThresholdSearchIdle:
                    _isThresholdSearchOrScreeningSequenceRunning = false;
                    UpdateGuiOnStop();
                    break;
                case SequenceStateEnum.IdleByDefaultState:
                    _isSequenceRunning = false;
                    _isThresholdSearchOrScreeningSequenceRunning = false;
                    UpdateGuiOnStop();
                    break;
            }
        }

        /// <summary>
        /// A label supplied by the creator. The sequence panel passes "Sequence", and the default
        /// is used otherwise.
        /// </summary>
        public string DebugString { get; private set; }
    }
}
