/*
 * Coordinates immittance measurements: it receives domain commands (set settings, start, stop,
 * resume, pressure updates, data retrieval, pump stop), turns the active test modality and the
 * cached measurement settings into device settings, and starts the matching tymp, reflex, sequence
 * or ETFP device. Messenger events keep its state current: device changes rebind the typed device
 * views and data sinks, online values update the active measurement type and can set pressure
 * automatically, and platform events switch the active modality and may stop a running
 * measurement. A start first makes the tymp, reflex and, for ETFP, ETFP models editable in one
 * action group on the calling thread, then builds the settings and starts the device on a separate
 * task. Stops, and the end or abort of a curve (for reflex only the last curve in its group),
 * clear the stored settings list and MeasurementInfo.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.ConfigurationSettings.Interface;
using IxbeVel.Immittance.DataController.Interface.ETFP;
using IxbeVel.Immittance.DataController.Interface.Reflex;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.ETFP;
using IxbeVel.Immittance.DataModel.Interface.Patient;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.DataStorage.Interface;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.ExternalPort.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.ManualTymp;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using IxbeVel.Immittance.TestModel.ETFP;
using IxbeVel.Immittance.TestModel.Reflex;
using IxbeVel.Immittance.TestModel.Sequence;
using IxbeVel.Immittance.TestModel.Tymp;
using IxbeVel.Immittance.Zodiac.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.TestModel.Interface.Reflex;
using IxbeVel.Immittance.TestModel.Interface.ETFP;
using IxbeVel.Immittance.TestModel.Interface.Tymp;
using IxbeVel.Immittance.TestModel.Interface.Sequence;
using IxbeVel.Immittance.Utility;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.TestModel
{
	/// <summary>
	/// Registered both as the measurement handler and as the command model repository for
	/// MeasurementHandlerId; GetCommandModel returns this same instance for any id, so every
	/// command type listed below is processed here.
	/// </summary>
	[RegisterType(typeof(IMeasurementHandler))]
	[RegisterType(typeof(ICommandModelRepository<MeasurementHandlerId>))]
	public class
		MeasurementHandler : IMeasurementHandler,
		                     ICommandModelRepository<MeasurementHandlerId>,
		                     IGlobalSingletonDependency,
		                     ICommandModel<MeasurementHandlerId, IDomainCommand<MeasurementHandlerId>>,
		                     ICommandModel<MeasurementHandlerId, SetActiveMeasurementSettingsCommand>,
		                     ICommandModel<MeasurementHandlerId, StartMeasurementCommand>,
		                     ICommandModel<MeasurementHandlerId, StopMeasurementCommand>,
		                     ICommandModel<MeasurementHandlerId, ResumeMeasurementCommand>,
		                     ICommandModel<MeasurementHandlerId, UpdatePressureCommand>,
		                     ICommandModel<MeasurementHandlerId, RetrieveDataCommand>,
		                     ICommandModel<MeasurementHandlerId, ETFPStopPumpCommand>
	{
		readonly IMessenger _messenger;
		readonly ILogger _logger;
		readonly IDeviceHandler _deviceHandler;
		/// <summary>
		/// Device views are reassigned together in SetDevice; each typed view is null when the
		/// current device does not implement that interface, and the start and resume paths check
		/// for this.
		/// </summary>
		IImmittanceDevice _device;
		ITympDevice _tympDevice;
		IReflexDevice _reflexDevice;
		ISequenceDevice _sequenceDevice;
		IETFPDevice _etfpDevice;
		readonly TympDataSink _tympDataSink;
		readonly ReflexDataSink _reflexDataSink;
		readonly SequenceDataSink _sequenceDataSink;
		readonly ETFPDataSink _etfpDataSink;
		/// <summary>
		/// Last pressure received through UpdatePressureCommand; it is the start pressure for tymp
		/// measurements, and stops, aborts and an InsertProbe probe status set it back to 0.
		/// </summary>
		double _currentPressure;
		/// <summary>
		/// Mirrors the online values' active measurement type and is refreshed on each
		/// OnlineValuesUpdatedEvent; it starts at R0, a type that ProcessStartCommand accepts and
		/// ShouldWeStop treats as nothing to stop.
		/// </summary>
		MeasurementType _activeMeasurementType = MeasurementType.R0;
		/// <summary>
		/// Lets the automatic pressure update in HandleEvent(OnlineValuesUpdatedEvent) fire once;
		/// it is cleared after that update and set again by an InsertProbe status, stops, aborts,
		/// or a switch to a non-reflex modality.
		/// </summary>
		bool _setPressure = true;
		/// <summary>
		/// Built on the start task and cleared by OnMeasurementStopped, so it is non-null only
		/// between a start and the next stop or curve end.
		/// </summary>
		public MeasurementInfo MeasurementInfo;
		/// <summary>
		/// Holds the settings passed to the sequence or tymp device for the running measurement;
		/// null after OnMeasurementStopped.
		/// </summary>
		List<IDeviceSettings> _deviceSettingsList;
		readonly IReflexController _reflexController;
		IReflexScreeningMeasurementSettings _reflexScreeningMeasurementSettings;
		readonly IExternalPort _externalPort;
		readonly ITympController _tympController;
		ITympMeasurementSettings _tympMeasurementSettings;
		IManualTympMeasurementSettings _manualTympMeasurementSettings;
		readonly IETFPController _etfpController;
		IETFPMeasurementSettings _etfpMeasurementSettings;
		IReflexThresholdMeasurementSettings _reflexThresholdMeasurementSettings;
		IReflexDecayMeasurementSettings _reflexDecayMeasurementSettings;
		IReflexMonitoringMeasurementSettings _reflexMonitoringMeasurementSettings;
		IReflexLatencyMeasurementSettings _reflexLatencyMeasurementSettings;
		IGeneralMeasurementSettings _generalMeasurementSettings;
		readonly IReflexDecayDefaultValues _reflexDecayDefaultValues;
		readonly IDeviceDetails _deviceDetails;
		readonly IOnlineValues _onlineValues;
		readonly IConfigurationSettings _configuration;
		readonly MeasurementHandlerId _id;
		readonly IImmittanceDeviceManager _immittanceDeviceManager;
		MeasurementSettingsModelIdHandler _measurementSettingsModelIdHandler;
		/// <summary>
		/// Active modality as reported by PlatformEvent; null until the first such event arrives,
		/// in which case no modality check in GetMeasurementInfo matches.
		/// </summary>
		PlatformEventId? _activeTestModality;
		/// <summary>
		/// Modality that a sequence step asked for through the external port;
		/// HandleEvent(PlatformEvent) compares against it to tell a step change from any other
		/// modality change, and each start resets it to null.
		/// </summary>
		PlatformEventId? _requestedTestModality;
		/// <summary>
		/// Tracks SequenceStateChangedEvent; while true the automatic pressure update is
		/// suppressed.
		/// </summary>
		bool _sequenceRunning;
		/// <summary>
		/// Set on each accepted start; it chooses the sequence path in GetMeasurementInfo and
		/// changes which modalities ShouldWeStop lets keep running.
		/// </summary>
		bool _isSequence;
		ISettingsRepository _measurementSettingsRepository;
		
		void SetDeviceSettingsList(List<IDeviceSettings> value)
		{
			_deviceSettingsList = value;
		}

		internal MeasurementHandlerId Id
		{
			get { return _id; }
		}

		internal PlatformEventId ActiveTestModality
		{
			set { _activeTestModality = value; }
		}

		/// <summary>
		/// Wiring order matters: the id is created before ConnectModels and the data sinks because
		/// all of them take it, and the sinks must exist before SetDevice associates them with the
		/// device views.
		/// </summary>
		public MeasurementHandler(
			ISettingsRepository measurementSettingsRepository,
			IMessenger messenger,
			ILogger logger,
			IReflexController reflexController,
			ITympController tympController,
			IETFPController etfpController,
			IExternalPort externalPort,
			IDeviceHandler deviceHandler,
			IDeviceDetailsProvider deviceDetailsProvider,
			IReflexDecayDefaultValues reflexDecayDefaultValues,
			IOnlineValues onlineValues,
			IConfigurationSettingsProvider configProvider,
			IImmittanceDeviceManager immittanceDeviceManager)
		{
			_messenger = messenger;
			_logger = logger;
			_deviceHandler = deviceHandler;
			_reflexDecayDefaultValues = reflexDecayDefaultValues;
			_onlineValues = onlineValues;
			_reflexController = reflexController;
			_tympController = tympController;
			_etfpController = etfpController;
			_externalPort = externalPort;
			_measurementSettingsRepository = measurementSettingsRepository;
			_immittanceDeviceManager = immittanceDeviceManager;

			_id = new MeasurementHandlerId();
			ConnectModels();

			_deviceDetails = deviceDetailsProvider.DeviceDetails;
			_configuration = configProvider.ConfigurationSettings;
			
			_tympDataSink = new TympDataSink(_id, _messenger, _logger);
			_reflexDataSink = new ReflexDataSink(
				_id,
				_messenger,
				_logger);
			
			_sequenceDataSink = new SequenceDataSink(_id, _messenger, _logger);
			_etfpDataSink = new ETFPDataSink(_id, _messenger, _logger);

			// Only an already present device is bound here; one that appears later arrives through
			// ImmittanceDeviceChangedEvent, which calls SetDevice as well.
			if (_deviceHandler.HoldsImmittanceDevice())
			{
				SetDevice(_deviceHandler.ImmittanceDevice);
			}

			// Every handler is registered on this instance, so events reach it for its whole
			// lifetime as a global singleton.
			_messenger.Register<StepChangedEvent>(this, HandleEvent);
			_messenger.Register<TympCurveCompletedEvent>(this, HandleEvent);
			_messenger.Register<TympCurveAbortedEvent>(this, HandleEvent);
			_messenger.Register<ReflexCurveCompletedEvent>(this, HandleEvent);
			_messenger.Register<ReflexCurveAbortedEvent>(this, HandleEvent);
			_messenger.Register<ETFPCurveCompletedEvent>(this, HandleEvent);
			_messenger.Register<ETFPCurveAbortedEvent>(this, HandleEvent);
			_messenger.Register<ImmittanceDeviceChangedEvent>(this, HandleEvent);
			_messenger.Register<HardwareInfoUpdatedEvent>(this, HandleEvent);
			_messenger.Register<OnlineValuesUpdatedEvent>(this, HandleEvent);
			_messenger.Register<ProbeStatusChangedEvent>(this, HandleEvent);
			_messenger.Register<PlatformEvent>(this, HandleEvent);
			_messenger.Register<SequenceStateChangedEvent>(this, HandleEvent);
			_messenger.Register<GeneralMeasurementSettingsUpdatedEvent>(this, HandleEvent);
			_messenger.Register<PatientUpdatedEvent>(this, HandleEvent);
			_messenger.Register<MeasurementAbortedEvent>(this, HandleEvent);
			_messenger.Register<ReflexThresholdMeasurementSettingsUpdatedEvent>(this, HandleEvent);
		}

		/// <summary>
		/// Each data sink is handed the device view it reads from; a sink can receive null when the
		/// device lacks that capability.
		/// </summary>
		void SetDevice(IImmittanceDevice device)
		{
			_device = device;

			_tympDevice = _device as ITympDevice;
			_reflexDevice = _device as IReflexDevice;
			_sequenceDevice = _device as ISequenceDevice;
			_etfpDevice = _device as IETFPDevice;

			_tympDataSink.AssociateDevice(_tympDevice);
			_reflexDataSink.AssociateDevice(_reflexDevice);
			_sequenceDataSink.AssociateDevice(_sequenceDevice);
			_etfpDataSink.AssociateDevice(_etfpDevice);

			// Cant call on zodiac, won't be set at this point
			if (_device.HardwareInfo != null && _device.DeviceInfo != null)
			{
				SetHardwareInfo(_device.HardwareInfo, _device.DeviceInfo);
			}
		}

		/// <summary>
		/// All four sinks get the same hardware and device info so that data they produce carries
		/// consistent details.
		/// </summary>
		void SetHardwareInfo(HardwareInfo info, DeviceInfo devinfo)
		{
			_tympDataSink.SetHardwareInfo(info, devinfo);
			_reflexDataSink.SetHardwareInfo(info, devinfo);
			_etfpDataSink.SetHardwareInfo(info, devinfo);
			_sequenceDataSink.SetHardwareInfo(info, devinfo);
		}
		
		/// <summary>
		/// Lets the tymp, reflex and ETFP controllers link their models to this handler's id; it
		/// runs once from the constructor.
		/// </summary>
		public void ConnectModels()
		{
			_tympController.ConnectToModels(_id);
			_reflexController.ConnectToModels(_id);
			_etfpController.ConnectToModels(_id);
		}

		/// <summary>
		/// The new settings id replaces the old one only after any stop, so the stop command still
		/// carries the id of the settings that were active.
		/// </summary>
		public void Process(SetActiveMeasurementSettingsCommand cmd)
		{
			// The stop command reads the previously stored settings id. If no settings were ever
			// set while a measurement is active, there is no such id and the stop goes without one.
			if (ShouldWeStop())
			{
				var stopMeasurementCommand = new StopMeasurementCommand(
					cmd.TransactionId,
					_id,
					_measurementSettingsModelIdHandler?.GetId());
				Process(stopMeasurementCommand);
			}

			_measurementSettingsModelIdHandler = new MeasurementSettingsModelIdHandler(cmd.MeasurementSettingsId);
		}

		/// <summary>
		/// Decides whether changing settings must end the running measurement. R0 means no stop;
		/// outside a sequence any other active type stops; inside a sequence only modalities other
		/// than TympScreening, ReflexThreshold and ReflexDecay stop, these three being the
		/// modalities PossiblyChangeTm switches to as sequence steps change.
		/// </summary>
		bool ShouldWeStop()
		{
			if (_activeMeasurementType == MeasurementType.R0)
			{
				return false;
			}

			if (!_isSequence)
			{
				return true;
			}

			return
				_activeTestModality != PlatformEventId.TympScreening
			 		&& _activeTestModality != PlatformEventId.ReflexThreshold
				 	&& _activeTestModality != PlatformEventId.ReflexDecay;	
		}

		/// <summary>
		/// Only the sequence flag is taken from the command; everything else comes from the
		/// handler's current state.
		/// </summary>
		public void Process(StartMeasurementCommand cmd)
		{
			ProcessStartCommand(
				cmd.IsSequence);
		}

		/// <summary>
		/// The pressure is always stored, even when Update is false, so the next tymp start uses
		/// it; only with Update set is it sent to a ready Zodiac device with the probe tip active.
		/// </summary>
		public void Process(UpdatePressureCommand cmd)
		{
			_currentPressure = cmd.Pressure;

			if(!cmd.Update)
			{
				return;
			}
			
			var zodiacDevice = _immittanceDeviceManager.CurrentDevice as IZodiacDevice;

			if(zodiacDevice != null && zodiacDevice.ReadyForMeasurement)
			{
				if(zodiacDevice.ActiveProbe == ProbeType.ProbeTip)
				{
					// In T1 or ManualT1 the pressure goes straight to the tymp device; for any
					// other active type it is sent together with the probe tone frequency.
					if (_activeMeasurementType == MeasurementType.T1 || _activeMeasurementType == MeasurementType.ManualT1)
					{
						if (_tympDevice == null)
						{
							return;
						}
						_tympDevice.UpdatePressure(cmd.Pressure);
					}
					else
					{
						// In ReflexThreshold the manual stimulus output and the configured
						// threshold search are sent; every other modality sends Tone and Manual.
						var stimulusOutput = _activeTestModality == PlatformEventId.ReflexThreshold 
								? ReflexThresholdMeasurementSettings.ManualStimulusOutput 
								: StimulusOutput.Tone;

						zodiacDevice
                            .UpdateProbetoneFrequencyAndPressure(
                                GeneralMeasurementSettings.ProbeToneFrequency,
                                cmd.Pressure,
                                stimulusOutput,
                                _activeTestModality == PlatformEventId.ReflexThreshold
                                    ? ReflexThresholdMeasurementSettings.ThresholdSearch
                                    :ThresholdSearch.Manual);
					}
				}
			}
		}

		/// <summary>
		/// Start is accepted only when the active type is R0, None, ManualT1 or E1, the device is
		/// connected and the device is controllable; otherwise nothing happens and no state
		/// changes.
		/// </summary>
		void ProcessStartCommand(bool isSequence)
		{
			_requestedTestModality = null;

			if (!((_activeMeasurementType == MeasurementType.R0
			       ||
			       _activeMeasurementType == MeasurementType.None
			       ||
			       _activeMeasurementType == MeasurementType.ManualT1
				|| _activeMeasurementType == MeasurementType.E1)
			      &&
			      _device.IsConnected
			      &&
			      _deviceDetails.Controllable))
			{
				return;
			}

			// Stored before the probe check, so a start rejected below still leaves the new
			// sequence flag in place.
			_isSequence = isSequence;

			// With the probe tone probe active, only TympScreening may start.
			if (_activeTestModality != PlatformEventId.TympScreening 
				&& _deviceDetails.ActiveProbe == ProbeType.ProbeTone)
			{
				return;
			}

			// Any model step that fails aborts the start before a task is created, so a device is
			// never started without editable models.
			if (!_tympController.EnsureEditableModel(true))
				return;
			_tympController.SetMeasurementInfo(_isSequence);
			// The reflex model belongs to the tymp model's action group (its data id): one made with
			// a clock reading of its own would open another group, which ends the tymp model's
			// editing, so a reflex model of another group is replaced by one of the tymp's group.
			var tympGroup = GetCurrentTymp().Id;
			var reflexModel = _reflexController.GetCurrentModel();
			// The conditional binds looser than ||: with no reflex model or one of another group,
			// a new model of the tymp group is created; otherwise the existing one is made
			// editable. Either failing ends the start.
			if (reflexModel == null || reflexModel.Id != tympGroup
				? !_reflexController.CreateNewActiveModel(tympGroup)
				: !_reflexController.EnsureEditableModel(true))
				return;
			_reflexController.SetMeasurementInfo(_isSequence);

			// The ETFP model is only required for the ETFP screen's start, so tymp and reflex
			// starts do not depend on it; like the reflex model it belongs to the tymp model's
			// action group.
			var etfpModel = _etfpController.GetCurrentModel();
			// The conditional sits inside the parentheses, so outside EtfpScreening the ETFP model
			// is not touched at all.
			if (_activeTestModality == PlatformEventId.EtfpScreening
				&& (etfpModel == null || etfpModel.Id != tympGroup
					? !_etfpController.CreateNewActiveModel(tympGroup)
					: !_etfpController.EnsureEditableModel(true)))
				return;

			// Building settings and starting the device run on a thread-pool task, so the command
			// returns before the device starts and any exception thrown there, such as the
			// InvalidOperationException from GetMeasurementInfo, stays inside the task instead of
			// reaching the caller.
			var t = new Task(() =>
			{
				GetMeasurementSettingsAndStartMeasurement();
			});

			t.Start();
		}

		//Synchronous
		void GetMeasurementSettingsAndStartMeasurement()
		{
			MeasurementInfo = GetMeasurementInfo();
			StartMeasurement(MeasurementInfo);
		}

		/// <summary>
		/// Picks settings and device type from the sequence flag, then the active modality. For
		/// example, in TympScreening with selected type S2 it returns tymp plus reflex screening
		/// settings as a Sequence; in ReflexThreshold with automatic search it returns threshold
		/// settings, also as a Sequence.
		/// </summary>
		MeasurementInfo GetMeasurementInfo()
		{

			if (_isSequence)
			{
				return new
					MeasurementInfo(GetSequenceSettings(), ImmittanceDeviceTypeEnum.Sequence);
			}

			if (_activeTestModality == PlatformEventId.TympScreening)
			{
				// Selected types other than S2, T0 and R1 fall out of this switch; none of the
				// later modality checks match TympScreening, so they end in the exception.
				switch (SelectedMeasurementType)
				{
					case MeasurementType.S2:
					{
						return
							new MeasurementInfo(
								new List<IDeviceSettings> { GetTympSettings(), GetReflexSettings(ReflexType.Screening) },
								ImmittanceDeviceTypeEnum.Sequence);
					}
					case MeasurementType.T0:
					{
						var localScreeningSettings = GetTympSettings();
						var localDeviceType = ImmittanceDeviceTypeEnum.T;
						var localMeasurementInfo =
							new MeasurementInfo(localScreeningSettings, localDeviceType);
						return localMeasurementInfo;
					}
					case MeasurementType.R1:
					{
						return
							new
							MeasurementInfo(new List<IDeviceSettings> { GetReflexSettings(ReflexType.Screening) },
								ImmittanceDeviceTypeEnum.Sequence);
					}
				}
			}

			if (_activeTestModality == PlatformEventId.ManualTymp)
			{
				return new MeasurementInfo(GetTympSettings(), ImmittanceDeviceTypeEnum.ManualTymp);
			}

			if (_activeTestModality == PlatformEventId.ReflexThreshold)
			{
				if (ReflexThresholdMeasurementSettings.ThresholdSearch == ThresholdSearch.Manual)
				{
					return new
						MeasurementInfo(GetReflexSettings(ReflexType.Threshold), ImmittanceDeviceTypeEnum.Reflex);
				}
				else
				{
					return
						new
						MeasurementInfo(GetReflexSettings(ReflexType.Threshold), ImmittanceDeviceTypeEnum.Sequence);
				}
			}

			if (_activeTestModality == PlatformEventId.ReflexDecay)
			{
				return new MeasurementInfo(GetReflexSettings(ReflexType.Decay), ImmittanceDeviceTypeEnum.Reflex);
			}

			if (_activeTestModality == PlatformEventId.EtfpScreening)
			{
				return new MeasurementInfo(GetETFPSettings(), ImmittanceDeviceTypeEnum.EtfpScreening);
			}

			if (_activeTestModality == PlatformEventId.ReflexMonitoring)
			{
				return new MeasurementInfo(GetReflexSettings(ReflexType.Monitor), ImmittanceDeviceTypeEnum.Reflex);
			}

			if (_activeTestModality == PlatformEventId.Acoustic)
			{
				return new MeasurementInfo(GetReflexSettings(ReflexType.Latency), ImmittanceDeviceTypeEnum.Reflex);
			}

			// Reached when no modality matches, including when no PlatformEvent has set one yet.
			throw new InvalidOperationException("GetMeasurementInfo says: Bad state.");
		}

		/// <summary>
		/// The curve number comes from the current tymp read model, so each new tymp start is
		/// numbered after the curves already stored.
		/// </summary>
		ITympDeviceSettings GetTympSettings()
		{
			var currentTymp = GetCurrentTymp();
			var newTympDeviceSettings = TympDeviceSettings.CreateFrom(
				TympMeasurementSettings,
				ManualTympMeasurementSettings,
				GeneralMeasurementSettings,
				_deviceDetails,
				currentTymp.NextCurveNumber);
			return newTympDeviceSettings;
		}
		
		IDeviceSettings GetETFPSettings()
		{
			var etfpDeviceSettings = ETFPDeviceSettings.CreateFrom(EtfpMeasurementSettings,
				GeneralMeasurementSettings);
			return etfpDeviceSettings;
		}

		/// <summary>
		/// Builds the automatic sequence in order: tymp, threshold, decay, each only when the
		/// general settings include it and, for reflex parts, at least one ear side is chosen. With
		/// everything excluded the list is empty.
		/// </summary>
		List<IDeviceSettings> GetSequenceSettings()
		{
			var itemList = new List<IDeviceSettings>();

			if (GeneralMeasurementSettings.IncludeTympInAutoSequence)
			{
				itemList.Add(GetTympSettings());
			}

			// The TPP counts only when tymp is part of the sequence and the online TPP is nonzero;
			// for example, with tymp included and a TPP of -50, target pressure calculation keeps
			// the TPP, while a TPP of 0 excludes it.
			var hasTpp =
				GeneralMeasurementSettings.IncludeTympInAutoSequence &&
				_onlineValues.CurrentTpp != 0;
			var currentModel = _reflexController.GetCurrentModel();

			// Null here skips the threshold step both when the general settings exclude it and
			// when neither ipsi nor contra is chosen.
			var thresholdStimOutput = GeneralMeasurementSettings.IncludeThresholdInAutoSequence
				? GetStimulusOutput(
					ReflexThresholdMeasurementSettings.IncludeIpsiThresholdInAutoSequence,
					ReflexThresholdMeasurementSettings.IncludeContraThresholdInAutoSequence)
				: null;
			if (thresholdStimOutput != null)
			{
				var thresholdSettings = new ReflexDeviceSettings(
					ReflexThresholdMeasurementSettings,
					GeneralMeasurementSettings,
					_deviceDetails,
					_configuration,
					useManualSettings: false,
					stimpulusOutputs: thresholdStimOutput,
					decayFallBackLevel: _reflexDecayDefaultValues.GetSequenceDecayLevel(),
					reflexType: ReflexType.Threshold,
					isSequence: true,
					reflexReadModel: null,
					probeToneFrequency: null,
					excludeTppWhenCaluculatingTargetPressure: !hasTpp,
                    onlineValues: _onlineValues);
				itemList.Add(thresholdSettings);
			}

			var decayStimOutput = GeneralMeasurementSettings.IncludeDecayInAutoSequence
				? GetStimulusOutput(
					ReflexDecayMeasurementSettings.IncludeIpsiDecayInAutoSequence,
					ReflexDecayMeasurementSettings.IncludeContraDecayInAutoSequence)
				: null;
			if (decayStimOutput != null)
			{
				// Unlike the threshold step, decay receives the current reflex model and the
				// general probe tone frequency.
				var decaySettings = new ReflexDeviceSettings(
					ReflexDecayMeasurementSettings,
					GeneralMeasurementSettings,
					_deviceDetails,
					_configuration,
					useManualSettings: false,
					stimpulusOutputs: decayStimOutput,
					decayFallBackLevel: _reflexDecayDefaultValues.GetSequenceDecayLevel(),
					reflexType: ReflexType.Decay,
					isSequence: true,
					excludeTppWhenCaluculatingTargetPressure: !hasTpp,
					reflexReadModel:currentModel,
					probeToneFrequency: GeneralMeasurementSettings.ProbeToneFrequency,
                    onlineValues: _onlineValues);
				itemList.Add(decaySettings);
			}
			return itemList;
		}
		
		/// <summary>
		/// Maps the two side flags to stimulus outputs: neither gives null, which callers treat as
		/// leaving the step out; ipsi only gives {Ipsi}; contra only gives {Contra}; both give
		/// {Ipsi, Contra}.
		/// </summary>
		StimulusOutput[] GetStimulusOutput(bool includeIpsi, bool includeContra)
		{
			if (!includeIpsi && !includeContra)
			{
				return null;
			}

			if (includeIpsi && !includeContra)
			{
				return new[] { StimulusOutput.Ipsi };
			}

			if (!includeIpsi && includeContra)
			{
				return new[] { StimulusOutput.Contra };
			}

			return new[] { StimulusOutput.Ipsi, StimulusOutput.Contra };
		}

		/// <summary>
		/// Builds single-step reflex settings for a non-sequence start using the settings of the
		/// active modality and its single manual stimulus output.
		/// </summary>
		IDeviceSettings GetReflexSettings(ReflexType reflexType)
		{
			var reflexMs = GetReflexMs();

			// True for manual threshold, decay, monitor and latency; false for automatic threshold
			// and screening.
			var hasTriggeredInput = true;
			if (reflexType == ReflexType.Threshold)
			{
				if (ReflexThresholdMeasurementSettings.ThresholdSearch == ThresholdSearch.Automatic)
				{
					hasTriggeredInput = false;
				}
				else
				{
					hasTriggeredInput = true;
				}
			}
			else if (reflexType == ReflexType.Screening)
			{
				hasTriggeredInput = false;
			}

            // TPP is kept only for screening with selected type S2 and a nonzero online TPP; every
            // other reflex type excludes it.
            var hasTpp = false;
            if (reflexType == ReflexType.Screening)
            {
                hasTpp = SelectedMeasurementType == MeasurementType.S2 && _onlineValues.CurrentTpp != 0;
            }

			var rds = new ReflexDeviceSettings(
				reflexMs,
				GeneralMeasurementSettings,
				_deviceDetails,
				_configuration,
				hasTriggeredInput,
				new List<StimulusOutput>
				{
					reflexMs.ManualStimulusOutput
				}.ToArray(),
				_reflexDecayDefaultValues.GetSequenceDecayLevel(),
				reflexType,
				isSequence: false,
				reflexReadModel: null,
				probeToneFrequency: null,
                onlineValues: _onlineValues,
                excludeTppWhenCaluculatingTargetPressure: !hasTpp);

			return rds;
		}

		// Ugly - same method exists in ReflexMeasurementController
		IReflexMeasurementSettings GetReflexMs()
		{
			if (_activeTestModality == PlatformEventId.TympScreening)
			{
				return ReflexScreeningMeasurementSettings;
			}

			if (_activeTestModality == PlatformEventId.ReflexThreshold)
			{
				return ReflexThresholdMeasurementSettings;
			}

			if (_activeTestModality == PlatformEventId.ReflexMonitoring)
			{
				return ReflexMonitoringMeasurementSettings;
			}

			if (_activeTestModality == PlatformEventId.Acoustic)
			{
				return ReflexLatencyMeasurementSettings;
			}

			return ReflexDecayMeasurementSettings;
		}

		/// <summary>
		/// Dispatches on device type; the Reflex, Tymp and ETFP paths use only the first settings
		/// entry, the Sequence path passes the whole list. A missing device view logs a warning and
		/// starts nothing.
		/// </summary>
		void StartMeasurement(MeasurementInfo measInfo)
		{
			var deviceSettings = measInfo.Settings;

			var type = measInfo.DeviceType;
			switch (type)
			{
				case ImmittanceDeviceTypeEnum.Reflex:
					if (_reflexDevice == null)
					{
						_logger.WriteWarning("StartReflexMeasurement called, but no reflex device");
						return;
					}
					_reflexDevice.StartReflexMeasurement(deviceSettings.First() as IReflexDeviceSettings);
					break;

				case ImmittanceDeviceTypeEnum.Sequence:
					if (_sequenceDevice == null)
					{
						_logger.WriteWarning("StartSequenceMeasurement called, but no sequence device");
						return;
					}
					SetDeviceSettingsList(deviceSettings);
					// The last argument tells the sequence device whether the run was started from
					// TympScreening.
					_sequenceDevice.StartSequence(_deviceSettingsList, GeneralMeasurementSettings.ProbeToneFrequency, _isSequence, _activeTestModality == PlatformEventId.TympScreening);
					break;

				case ImmittanceDeviceTypeEnum.T:
				case ImmittanceDeviceTypeEnum.ManualTymp:
					if (_tympDevice == null)
					{
						_logger.WriteWarning("StartTympMeasurement called, but no tymp device");
						return;
					}
					// The list is replaced by one holding only the tymp settings, and the tymp
					// device is told whether this is a manual tymp and given the last stored
					// pressure.
					SetDeviceSettingsList(new List<IDeviceSettings> { deviceSettings.First() as ITympDeviceSettings });

					var pressure = _currentPressure;
					_tympDevice.StartTympMeasurement(_deviceSettingsList[0] as ITympDeviceSettings, type == ImmittanceDeviceTypeEnum.ManualTymp, pressure);
					break;

				case ImmittanceDeviceTypeEnum.EtfpScreening:
					if (_etfpDevice == null)
					{
						_logger.WriteWarning("StartETFPMeasurement called, but no ETFP device");
						return;
					}

					var settings = deviceSettings.First() as IETFPDeviceSettings;
				
					_etfpDevice.StartMeasurement(settings);
					break;
			}
		}

		void UpdateDeviceSettingsList()
		{
			//Replace tymp test number - This is a somewhat ugly way to get the curve number incremented when doing manual tymp
			var tympIndexer = _deviceSettingsList.IndexesWhere(ds => ds is TympDeviceSettings).ToList();
			foreach (var i in tympIndexer)
			{
				var curSettings = (TympDeviceSettings)_deviceSettingsList[i];
				_deviceSettingsList[i] = TympDeviceSettings.CreateFrom(curSettings.CurveNumber + 1, curSettings);
			}
		}

		public void Process(ResumeMeasurementCommand cmd)
		{
			ResumeReflexMeasurement(cmd);
		}

		void ResumeReflexMeasurement(ResumeMeasurementCommand cmd)
		{
			if (_reflexDevice == null)
				return;
			_reflexDevice.ResumeReflexMeasurement(cmd.Resume, cmd.IsHighSoundPause);
		}

		/// <summary>
		/// In T1, freshly built tymp settings decide whether a stop fully aborts and resets
		/// pressure or only stops the tymp while keeping the pressure; every other active type
		/// stops fully.
		/// </summary>
		public void Process(StopMeasurementCommand cmd)
		{
			switch (_activeMeasurementType)
			{
				case MeasurementType.T1:
					if (GetTympSettings().ManualTympResetPressure)
					{
						StopMeasurement();
					}
					else
					{
						_tympDevice.StopTympButKeepPressure();
					}

					break;
				default:
					StopMeasurement();
					break;
			}
		}

		/// <summary>
		/// Clears the stored pressure, aborts the device, then clears the settings list and
		/// MeasurementInfo; the reflex check lets the next online values update set pressure again.
		/// </summary>
		void StopMeasurement()
		{
			// Presently, if the reset pressure command is running, we're technically still in the old
			// modality/active type, as the buttons haven't been disabled and completely stopped.
			// As such, this ugliness:
			if (IsReflexTestModalityActive)
			{
				_setPressure = true;
			}
			_currentPressure = 0;

			_device.Abort();

			OnMeasurementStopped();
		}

		/// <summary>
		/// Works only with a Zodiac device, which the local name shadowing the field holds. Models
		/// are made editable before the device is asked for its data, and afterwards each model is
		/// committed to storage as modified and completed.
		/// </summary>
		public void Process(RetrieveDataCommand cmd)
		{

			var _device = _immittanceDeviceManager.CurrentDevice as IZodiacDevice;
	
			if(_device != null)
			{
				_tympController.EnsureEditableModel();
				_reflexController.EnsureEditableModel();
				_etfpController.EnsureEditableModel();

				_device.GetAllData();

				_messenger.Send(
					new CommitToStorageEvent<TympId, ITympTest, DateTime, List<TympTest>>(				
						_tympController.GetCurrentModelId(), 
						ImmittanceSubType.Tymp, 
						DataModificationIndicator.Modified | DataModificationIndicator.Completed));
				
				_messenger.Send(
					new CommitToStorageEvent<ReflexId, IReflexTest, DateTime, List<ReflexTest>>(
						_reflexController.GetCurrentModelId(), 
						ImmittanceSubType.Reflex, 
						DataModificationIndicator.Modified | DataModificationIndicator.Completed));
				
				_messenger.Send(
					new CommitToStorageEvent<ETFPId, IETFPTest, DateTime, List<ETFPTest>>(
						_etfpController.GetCurrentModelId(), 
						ImmittanceSubType.ETFP, 
						DataModificationIndicator.Modified | DataModificationIndicator.Completed));
			}
		}

		/// <summary>
		/// Only a Zodiac device has a pump to stop; for any other device the command does nothing.
		/// </summary>
		public void Process(ETFPStopPumpCommand cmd)
		{
			var zodiacDevice = _immittanceDeviceManager.CurrentDevice as IZodiacDevice;
			if (zodiacDevice != null)
			{
				zodiacDevice.StopPump();
			}
		}

		#region ICommandModelRepository<MeasurementHandlerId> Members

		[ExcludeFromCodeCoverage]
		public void Process(IDomainCommand<MeasurementHandlerId> cmd)
		{
			// Cant call due to ambiguities in process commands
		}

		[ExcludeFromCodeCoverage]
		public ICommandModel<MeasurementHandlerId, IDomainCommand<MeasurementHandlerId>> GetCommandModel(
			MeasurementHandlerId aggregateId)
		{
			return this;
		}
		
		#endregion

		void HandleEvent(ImmittanceDeviceChangedEvent ev)
		{
			SetDevice(ev.ImmittanceDevice);
		}

		/// <summary>
		/// Only the hardware info comes from the event; the device info is read from the current
		/// device.
		/// </summary>
		void HandleEvent(HardwareInfoUpdatedEvent ev)
		{
			SetHardwareInfo(ev.HardwareInfo, _device.DeviceInfo);
		}

		/// <summary>
		/// Each sequence step change may switch the platform modality through PossiblyChangeTm.
		/// </summary>
		void HandleEvent(StepChangedEvent ev)
		{
			PossiblyChangeTm(ev.SequenceMeasurementType);
		}

		/// <summary>
		/// Syncs the active measurement type first, because the stop and start checks read it.
		/// </summary>
		void HandleEvent(OnlineValuesUpdatedEvent ev)
		{
			if(_onlineValues.ActiveMeasurementType != _activeMeasurementType)
			{
				_activeMeasurementType = _onlineValues.ActiveMeasurementType;
			}
			
            
			var zodiacDevice = _immittanceDeviceManager.CurrentDevice as IZodiacDevice;

			if (zodiacDevice != null && zodiacDevice.Controllable)
			{
				// Automatic pressure is set only when the probe is OK or done, nothing is being
				// measured (R0), a reflex modality is active, the once-flag allows it, no sequence
				// is running and the probe tip is active.
				if ((_onlineValues.ProbeStatus == ProbeStatus.ProbeOK || _onlineValues.ProbeStatus == ProbeStatus.Done) &&
				    _onlineValues.ActiveMeasurementType == MeasurementType.R0 && IsReflexTestModalityActive &&
				    _setPressure && !_sequenceRunning &&
				    _deviceDetails.ActiveProbe == ProbeType.ProbeTip)
				{
					Process(new UpdatePressureCommand(
						new TransactionId(),
						UniqueAggregateId<MeasurementHandlerId>.UniqueId,
						GetNewTargetPressure(),
						true));
					// Used to prevent spamming updates to HW
					_setPressure = false;
					return;
				}
			}

			if (_onlineValues.ProbeStatus == ProbeStatus.InsertProbe)
			{
				// Reset once probe is removed from the ear
				_setPressure = true;
			}
		}

		/// <summary>
		/// Target is TPP plus the configured offset; for example, a TPP of -40 and an offset of 10
		/// give -30. A NaN result, such as from an unavailable TPP, falls back to 0.
		/// </summary>
		double GetNewTargetPressure()
		{
			var currentPressure =  _onlineValues.CurrentTpp + GeneralMeasurementSettings.PressureOffset;
			if (!double.IsNaN(currentPressure))
				return currentPressure;

			return 0;
		}

		void HandleEvent(ProbeStatusChangedEvent ev)
		{
			if (ev.ProbeStatus == ProbeStatus.InsertProbe)
			{
				_currentPressure = 0;
			}
		}

		/// <summary>
		/// Records the previous modality and whether it was a reflex one before switching, because
		/// both the stop rule and the manual-threshold handling compare old and new.
		/// </summary>
		void HandleEvent(PlatformEvent ev)
		{
			var previousTestModality = _activeTestModality;
			var wasReflexTrex = IsReflexTestModalityActive;
			if (!_activeTestModality.HasValue || ev.Description != _activeTestModality)
			{
				_activeTestModality = ev.Description;
			}

			var reflexTestModalityActive = IsReflexTestModalityActive;

			if (!reflexTestModalityActive)
			{
				_setPressure = true;
			}

			// A modality change not requested by a sequence step, with the probe OK or done, stops
			// the measurement; only moving from ManualTymp into a reflex modality is exempt. The
			// 500 ms sleep blocks the event handler thread before returning.
			if (_requestedTestModality != ev.Description)
			{
				if (_onlineValues.ProbeStatus == ProbeStatus.ProbeOK ||
				    _onlineValues.ProbeStatus == ProbeStatus.Done)
				{
					if (!(reflexTestModalityActive
					      &&
					      previousTestModality == PlatformEventId.ManualTymp))
					{
						StopMeasurement();
						Thread.Sleep(500);
						return;
					}
				}
			}

			// Within reflex modalities, entering ReflexThreshold with manual search enables manual
			// threshold on the Zodiac device, and leaving it while manual search is set disables
			// it.
			if (wasReflexTrex && reflexTestModalityActive)
			{
				var device = _immittanceDeviceManager.CurrentDevice as IZodiacDevice;
				if (device == null)
					return;
				if (_activeTestModality == PlatformEventId.ReflexThreshold)
				{
					if (ReflexThresholdMeasurementSettings.ThresholdSearch == ThresholdSearch.Manual)
					{
						device.EnableZodiacForManualThreshold(
							ReflexThresholdMeasurementSettings.ManualStimulusOutput,
							false);
						return;
					}
				}

				if (previousTestModality == PlatformEventId.ReflexThreshold)
				{
					if (ReflexThresholdMeasurementSettings.ThresholdSearch == ThresholdSearch.Manual)
						device.DisableZodiacForManualThreshold();
				}
			}
		}

		/// <summary>
		/// Threshold, decay, acoustic and monitoring count as reflex modalities; TympScreening,
		/// ManualTymp and EtfpScreening do not.
		/// </summary>
		bool IsReflexTestModalityActive
		{
			get
			{
				return
					_activeTestModality == PlatformEventId.ReflexThreshold
				 	|| _activeTestModality == PlatformEventId.ReflexDecay
				 	|| _activeTestModality == PlatformEventId.Acoustic
				 	|| _activeTestModality == PlatformEventId.ReflexMonitoring;
			}
		}

		/// <summary>
		/// Each settings property below loads its object once from the repository on first read and
		/// keeps it in its field, so later reads return the cached object without another
		/// repository call.
		/// </summary>
		public IReflexThresholdMeasurementSettings ReflexThresholdMeasurementSettings
		{
			get
			{
				if (_reflexThresholdMeasurementSettings == null)
				{
					_reflexThresholdMeasurementSettings =
						(IReflexThresholdMeasurementSettings)_measurementSettingsRepository.GetSettings(ReflexThresholdMeasurementSettingsModelId.UniqueId, true);
				}
				return _reflexThresholdMeasurementSettings;
			}
		}

		public IReflexDecayMeasurementSettings ReflexDecayMeasurementSettings
		{
			get
			{
				if (_reflexDecayMeasurementSettings == null)
				{
					_reflexDecayMeasurementSettings =
						(IReflexDecayMeasurementSettings)_measurementSettingsRepository.GetSettings(ReflexDecayMeasurementSettingsModelId.UniqueId, true);
				}
				return _reflexDecayMeasurementSettings;
			}
		}

		/// <summary>
		/// Monitoring settings are not loaded from the repository; a stub object is used instead.
		/// </summary>
		public IReflexMonitoringMeasurementSettings ReflexMonitoringMeasurementSettings
		{
			get
			{
				if (_reflexMonitoringMeasurementSettings == null)
				{
					_reflexMonitoringMeasurementSettings = new ReflexMonitorMeasurementSettingsStub();
				}
				return _reflexMonitoringMeasurementSettings;
			}
		}

		public IReflexLatencyMeasurementSettings ReflexLatencyMeasurementSettings
		{
			get
			{
				if (_reflexLatencyMeasurementSettings == null)
				{
					_reflexLatencyMeasurementSettings =
						(IReflexLatencyMeasurementSettings)_measurementSettingsRepository.GetSettings(ReflexLatencyMeasurementSettingsModelId.UniqueId, true);
				}
				return _reflexLatencyMeasurementSettings;
			}
		}

		public IGeneralMeasurementSettings GeneralMeasurementSettings
		{
			get
			{
				if (_generalMeasurementSettings == null)
				{
					_generalMeasurementSettings =
						(IGeneralMeasurementSettings)_measurementSettingsRepository.GetSettings(GeneralMeasurementSettingModelId.UniqueId);
				}
				return _generalMeasurementSettings;
			}
		}

		public ITympMeasurementSettings TympMeasurementSettings
		{
			get
			{
				if (_tympMeasurementSettings == null)
				{
					_tympMeasurementSettings =
						(ITympMeasurementSettings)_measurementSettingsRepository.GetSettings(TympMeasurementSettingsModelId.UniqueId, true);
				}
				return _tympMeasurementSettings;
			}
		}

		/// <summary>
		/// Derived from whether the tymp settings' measurement type counts as tymp and as reflex;
		/// GetMeasurementInfo and GetReflexSettings use it to tell S2, T0 and R1 apart.
		/// </summary>
		public MeasurementType SelectedMeasurementType
		{
			get
			{
				return
					EnumUtil.GetMeasurementType(
						EnumUtil.IsTymp(TympMeasurementSettings.MeasurementType),
						EnumUtil.IsReflex(TympMeasurementSettings.MeasurementType));
			}
		}

		public IManualTympMeasurementSettings ManualTympMeasurementSettings
		{
			get
			{
				if (_manualTympMeasurementSettings == null)
				{
					_manualTympMeasurementSettings =
						(IManualTympMeasurementSettings)_measurementSettingsRepository.GetSettings(ManualTympMeasurementSettingsModelId.UniqueId, true);
				}
				return _manualTympMeasurementSettings;
			}
		}

		public IETFPMeasurementSettings EtfpMeasurementSettings
		{
			get
			{
				if (_etfpMeasurementSettings == null)
				{
					_etfpMeasurementSettings =
						(IETFPMeasurementSettings)_measurementSettingsRepository.GetSettings(ETFPMeasurementSettingsModelId.UniqueId, true);
				}
				return _etfpMeasurementSettings;
			}
		}

		public IReflexScreeningMeasurementSettings ReflexScreeningMeasurementSettings
		{
			get
			{
				if (_reflexScreeningMeasurementSettings == null)
				{
					_reflexScreeningMeasurementSettings =
                        (IReflexScreeningMeasurementSettings)_measurementSettingsRepository.GetSettings(
                            ReflexScreeningMeasurementSettingsModelId.UniqueId, true);
				}
				return _reflexScreeningMeasurementSettings;
			}
		}

		/// <summary>
		/// Only these five states change the flag; any other state leaves it as it was.
		/// </summary>
		void HandleEvent(SequenceStateChangedEvent ev)
		{
			switch (ev.SequenceState)
			{
				case SequenceStateEnum.Started:
				case SequenceStateEnum.Running:
					_sequenceRunning = true;
					break;

				case SequenceStateEnum.Completed:
				case SequenceStateEnum.Paused:
				case SequenceStateEnum.Aborted:
					_sequenceRunning = false;
					break;
			}
		}

		/// <summary>
		/// Changing to a new ear stops a Zodiac measurement that is under way; other general
		/// settings changes leave it running.
		/// </summary>
		void HandleEvent(GeneralMeasurementSettingsUpdatedEvent ev)
		{
			var zodiacDevice = _immittanceDeviceManager.CurrentDevice as IZodiacDevice;

			if (zodiacDevice != null 
			    && zodiacDevice.MeasurementType != MeasurementType.R0 
			    && ev.HasNewEar())
			{
				StopMeasurement();
			}
		}

		/// <summary>
		/// Any patient update stops a Zodiac measurement that is under way.
		/// </summary>
		void HandleEvent(PatientUpdatedEvent ev)
		{
			var zodiacDevice = _immittanceDeviceManager.CurrentDevice as IZodiacDevice;

			if (zodiacDevice != null && zodiacDevice.MeasurementType != MeasurementType.R0)
			{
				StopMeasurement();
			}
		}

		void HandleEvent(MeasurementAbortedEvent ev)
		{
			// Presently, if the reset pressure command is running, we're technically still in the old
			// modality/active type, as the buttons haven't been disabled and completely stopped.
			// As such, these 2 lines of ugliness can technically go away.
			if (IsReflexTestModalityActive)
			{
				_setPressure = true;
			}
			_currentPressure = 0;
		}

		/// <summary>
		/// A changed manual stimulus output is applied at once when manual threshold search is
		/// active in ReflexThreshold; a changed search mode switches manual threshold off for
		/// automatic and on, with the current stimulus output, for manual.
		/// </summary>
		void HandleEvent(ReflexThresholdMeasurementSettingsUpdatedEvent ev)
		{
			var device = _immittanceDeviceManager.CurrentDevice as IZodiacDevice;
			if (device != null)
			{
				var mso = ev.GetManualStimulusOutput();
				if (mso.HasValue && _activeTestModality == PlatformEventId.ReflexThreshold &&
				    ReflexThresholdMeasurementSettings.ThresholdSearch == ThresholdSearch.Manual)
				{
					device.EnableZodiacForManualThreshold(mso.Value, false);
				}

				var ts = ev.GetThresholdSearch();
				if (ts.HasValue && _activeTestModality == PlatformEventId.ReflexThreshold)
				{
					if (ts == ThresholdSearch.Automatic)
						device.DisableZodiacForManualThreshold();
					else
						device.EnableZodiacForManualThreshold(ReflexThresholdMeasurementSettings.ManualStimulusOutput,
							false);
				}
			}
		}

		/// <summary>
		/// The requested modality is set before the external port activates it, so a PlatformEvent
		/// carrying that same modality skips the stop branch in HandleEvent(PlatformEvent). Start
		/// steps change nothing; an unlisted value throws.
		/// </summary>
		void PossiblyChangeTm(SequenceMeasurementEnum sequenceMeasurementType)
		{
			switch (sequenceMeasurementType)
			{
				case SequenceMeasurementEnum.Tymp:
				case SequenceMeasurementEnum.Screening:
					_requestedTestModality = PlatformEventId.TympScreening;
					_externalPort.ActivateTympScreening();
					break;
				case SequenceMeasurementEnum.Threshold:
					_requestedTestModality = PlatformEventId.ReflexThreshold;
					_externalPort.ActivateReflexThreshold();
					break;
				case SequenceMeasurementEnum.Decay:
					_requestedTestModality = PlatformEventId.ReflexDecay;
					_externalPort.ActivateReflexDecay();
					break;
				case SequenceMeasurementEnum.Start:
					break;
				default:
					throw new ArgumentOutOfRangeException("Unknown SequenceMeasurementEnum: " + sequenceMeasurementType);
			}
		}

		/// <summary>
		/// Clears the stored settings list and MeasurementInfo so that no later path reads settings
		/// of a finished measurement.
		/// </summary>
		void OnMeasurementStopped()
		{
			SetDeviceSettingsList(null);
			MeasurementInfo = null;
		}

		void HandleEvent(TympCurveCompletedEvent ev)
		{
			OnMeasurementStopped();
		}

		void HandleEvent(TympCurveAbortedEvent ev)
		{
			OnMeasurementStopped();
		}

		void HandleEvent(ReflexCurveCompletedEvent ev)
		{
			// A reflex group can contain several curves; only the last one ends the measurement.
			if (ev.LastCurveInGroup)
			{
				OnMeasurementStopped();
			}
		}

		void HandleEvent(ReflexCurveAbortedEvent ev)
		{
			OnMeasurementStopped();
		}

		void HandleEvent(ETFPCurveCompletedEvent ev)
		{
			OnMeasurementStopped();
		}

		void HandleEvent(ETFPCurveAbortedEvent ev)
		{
			OnMeasurementStopped();
		}

		/// <summary>
		/// Read on each call, so the curve number and the action group always come from the tymp
		/// controller's current model.
		/// </summary>
		ITympReadModel GetCurrentTymp()
		{
			return _tympController.GetCurrentModel();
		}
	}
}
