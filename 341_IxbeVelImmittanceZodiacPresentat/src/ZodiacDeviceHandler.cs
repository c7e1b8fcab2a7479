/*
 * Opens the Zodiac device's calibration, probe-check, screendump and calibration-expired dialogs.
 * It also acts as the device's calibration sink, turning device callbacks into messenger events
 * and commands. The calibration and probe-check dialogs need a connected device, switch its mode
 * first and return it to PumpController mode in a finally block. The annual calibration path fills
 * the calibration model through messenger commands from data saved on the PC, live probe readings
 * and settings, and handles hardware updates while its window is open. After the window closes, it
 * writes the shared read model, obtained in the constructor, to a local store and to configuration
 * settings. Calls that use the device need AssociateDevice to have supplied an IZodiacDevice
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using NorsaVel.GenericXmlSerializer;
using IxbeVel.Immittance.ConfigurationSettings.Interface;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.Utility;
using IxbeVel.Immittance.Zodiac.Interface;
using IxbeVel.Immittance.Zodiac.Interface.Calibration;
using IxbeVel.Immittance.Zodiac.Interface.Calibration.Model;
using IxbeVel.Immittance.Zodiac.Presentation.Calibration;
using IxbeVel.Immittance.Zodiac.Presentation.ProbeCheck;
using IxbeVel.Immittance.Zodiac.Presentation.Screendump;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;







namespace IxbeVel.Immittance.Zodiac.Presentation



{
	/// <summary>
	/// Registered as the IZodiacDeviceHandler implementation; it also implements
	/// IZodiacCalibrationSink so the associated device can push calibration progress back to it.
	/// </summary>
	[RegisterType(typeof(IZodiacDeviceHandler))]
	public class ZodiacDeviceHandler : IZodiacDeviceHandler, ICompositionDependency, IZodiacCalibrationSink
	{



		/// <summary>
		/// Takes the read model for the first descriptor the repository returns; First throws when
		/// there are none, so construction needs at least one descriptor.
		/// </summary>
		public ZodiacDeviceHandler(IGUIMessenger messenger, ILogger logger, IDialogService dialogService, IDeviceDetailsProvider deviceDetailsProvider, IReporting reporting, ValdaVan.Modules.Common.Tracking.Interface.ITracking tracking,IConfigurationSettingsProvider configurationSettingsProvider, ICalibrationModelRepository repository)
		{
			_messenger = messenger;
			_reporting = reporting;
			_reporting.DebugString = "ZodiacDeviceHandler";
			_logger = logger;
			_tracking =tracking;
			_dialogService = dialogService;
			_deviceDetailsProvider = deviceDetailsProvider;
			_configurationSettingsProvider = configurationSettingsProvider;
			_repository = repository;
			_readModel = repository.GetReadModel(repository.GetDescriptors().First().Value);
		}

		/// <summary>
		/// Null until AssociateDevice receives an IZodiacDevice, and set back to null when a device
		/// of another kind is passed.
		/// </summary>
		private IZodiacDevice _device;
        
        private readonly IGUIMessenger _messenger;
        private readonly IDeviceDetailsProvider _deviceDetailsProvider;
		private readonly ILogger _logger;
		private readonly IDialogService _dialogService;
		private readonly IReporting _reporting;
		private readonly IConfigurationSettingsProvider _configurationSettingsProvider;
		private readonly ICalibrationModelRepository _repository;
		/// <summary>
		/// Captured once at construction and read after the annual calibration dialog closes to
		/// store calibration data and settings.
		/// </summary>
		private readonly ICalibrationReadModel _readModel;
        private readonly ValdaVan.Modules.Common.Tracking.Interface.ITracking _tracking;

        /// <summary>
        /// Keeps the contra phone entry in step with live hardware while the annual calibration
        /// window is open. A newly present phone gets a fresh NotCalibrated entry, a removed one is
        /// cleared by sending null, and a present one whose stored reflex coupler differs from the
        /// device's current coupler is replaced with a fresh entry.
        /// </summary>
        private void HandleEvent(HardwareInfoUpdatedEvent ev)
        {
	        var hw = ev.HardwareInfo;
			if (hw.ContraPhoneAvailable && _readModel.CurrentContraReflexPhone == null)
			{
				var contraPhoneCal = new ContraPhoneCalibration {Details = hw.ContraPhone, Status = CalStatusEnum.NotCalibrated, Levels = GetCalibrationReflexLevels(ProbeType.Diagnostic, true)};
		        _messenger.Send(new CalibrationDataCmd<ContraPhoneCalibration>(contraPhoneCal));
			}
			else if (!hw.ContraPhoneAvailable && _readModel.CurrentContraReflexPhone != null)
			{
		        _messenger.Send(new CalibrationDataCmd<ContraPhoneCalibration>(null));	
			}
			else if (hw.ContraPhoneAvailable && _readModel.CurrentContraReflexPhone != null && _readModel.CurrentContraReflexPhone.Levels.Coupler != _device.Calibration.GetLevelCalibration().GetReflexStimulusCoupler(ProbeType.Diagnostic, true))
			{
				// When an 'unmodified' cup2 cup3 is attached after an existing calibrated contra phone, the coupler change won't be detected before now
				var contraPhoneCal = new ContraPhoneCalibration {Details = hw.ContraPhone, Status = CalStatusEnum.NotCalibrated, Levels = GetCalibrationReflexLevels(ProbeType.Diagnostic, true)};
				_messenger.Send(new CalibrationDataCmd<ContraPhoneCalibration>(contraPhoneCal));
			}

			// Always send this event, so we can detect changes or unplugging of probes/devices
		    _messenger.Send(new CalibrationDataCmd<HardwareInfo>(ev.HardwareInfo));
        }


		public DeviceType DeviceType
        {
            get { return global::IxbeVel.Immittance.TestModel.Interface.DeviceType.Zodiac; }
        }



		#region IZodiacDeviceHandler



		/// <summary>
		/// Detaches this handler as sink from the previous device before swapping, so the old
		/// device no longer reports here. A device that is not an IZodiacDevice leaves _device
		/// null, so the guarded Show methods then throw the not-connected exception.
		/// </summary>
		public void AssociateDevice(IImmittanceDevice device)
		{
			if (_device != null)
			{
				_device.Calibration.SetCalibrationSink(null);
			}

			_device = device as IZodiacDevice;

			if (_device != null)
			{
				_device.Calibration.SetCalibrationSink(this);
			}
		}

		public void ShowAdmittanceCalibration()
		{
			if(_device == null || !_device.IsConnected) 
				throw new Exception(StringResource.NotConnectedException);
			
			try
			{
				_device.Mode = ZodiacDeviceMode.AdmittanceCalibration;

				// The mode is read back after being set; if the device did not accept it, no
				// window is created, and the finally block still restores PumpController.
				if(_device.Mode != ZodiacDeviceMode.AdmittanceCalibration) 
					throw new Exception("Could not get into Calibration Mode (STATE 4)");

				var window = new Calibration.AdmittanceCalibrationWindow();

				using (var vm = new AdmittanceCalibrationVM(_messenger, _deviceDetailsProvider, _device, window, null))
				{
					_dialogService.ShowDialog(window, vm, false);

					// Closing the dialog while calibration is still running aborts it on the
					// device before the view model is disposed.
					if (vm.IsRunning)
					{
						_device.Calibration.AbortCalibration();
					}
				}
			}
			finally
			{
				_device.Mode = ZodiacDeviceMode.PumpController;
			}
		}

		public void ShowProbeCheck()
		{
			if (_device == null || !_device.IsConnected)
				throw new Exception(StringResource.NotConnectedException);

			try
			{
				_device.Mode = ZodiacDeviceMode.ProbeCheck;
				
                var window = new ProbeCheckWindow();

                using (var vm = new ProbeCheckVM(_messenger, _device, window))
                {
                    _dialogService.ShowDialog(window, vm, false);
                    // Probe check is aborted every time the dialog closes, whereas admittance
                    // calibration is aborted only if still running.
                    _device.Calibration.AbortProbeCheck();
                }
            }
            finally
            {
                _device.Mode = ZodiacDeviceMode.PumpController;
            }
		}

	    /// <summary>
	    /// Reports only whether some process has already created this named mutex for the current
	    /// machine and user; the handle itself is not used.
	    /// </summary>
	    private bool IsZodiacUKCalibrationUnlockRunning()
	    {
		    Mutex mutex;
		    return Mutex.TryOpenExisting(
			    "CYROTIA_Zodiac_UK_Calibration_Unlock" + Environment.MachineName + Environment.UserName, out mutex);
	    }

		public void ShowAnnualCalibration()
		{
			if (_device == null || !_device.IsConnected)
				throw new Exception(StringResource.NotConnectedException);

			// Closing the password dialog without unlocking returns before any mode change, so the
			// device mode is left as it was.
			var enterPasswordWindow = new PasswordWindow();
			var enterPasswordWindowVM = new PasswordWindowVM(enterPasswordWindow, _device);
			_dialogService.ShowDialog(enterPasswordWindow, enterPasswordWindowVM, false);

			if (!enterPasswordWindowVM.IsUnlocked)
			{
				return;
			}

		    // Text unlocked with the UK password is accepted only while the application named in
		    // the message is running, detected through its mutex.
		    if (enterPasswordWindowVM.IsUnlockTextUK_Password() && !IsZodiacUKCalibrationUnlockRunning())
		    {
			    _dialogService.ShowMessageBox(StringResource.Warning,
				    string.Format(StringResource.The0ApplicationIsNotRunning, "ZodiacUKCalibrationUnlock"));
			    return;
		    }

			try
			{
				_device.Mode = ZodiacDeviceMode.AdmittanceCalibration;
				if (_device.Mode != ZodiacDeviceMode.AdmittanceCalibration) 
					throw new Exception("Could not get into Calibration Mode (STATE 4)");
				
				// Calibration data and settings are sent before hardware updates are handled and
				// before the main view model is constructed.
				InitializeCalibrationData();
				InitializeCalibrationSettings();
				_messenger.Register<HardwareInfoUpdatedEvent>(this, HandleEvent);
				using (var vm = new MainViewVM(_messenger, _deviceDetailsProvider, _device, _dialogService, _reporting,_configurationSettingsProvider.ConfigurationSettings,_repository))
				{
				    if (DevelopmentTweaks.ZodiacDevelopmentTweaks )
				    {
						vm.ThisCalId = "OTO-DEV";
				    }

	                _tracking.TrackFeature(Tracking.FeatureText("ServiceAndCalibration", _device.DeviceInfo.DeviceSubType.ToString()));

					var mw = new MainWindow();
					vm.MainWindow = mw;
					_dialogService.ShowDialog(mw, vm, true);
				}
				// After the modal window closes, data is saved on the PC first, settings are then
				// written to configuration, and hardware updates stop being handled.
				StorePersistedCalibrationDataOnPc();
				SendPersistedCalibrationSettingsToZalriVio();
				_messenger.Unregister(this);
			}
			finally
			{
				_device.Mode = ZodiacDeviceMode.PumpController;
			}
        }

		/// <summary>
		/// Wraps the configured annual calibration settings, or the defaults, in a
		/// CalibrationSettings command for the calibration model.
		/// </summary>
		internal void InitializeCalibrationSettings()
		{
			var settings = _configurationSettingsProvider.ConfigurationSettings.AnnualCalibrationSettings;
			// With no stored annual calibration settings, the defaults are used, matching the
			// fallback in SendPersistedCalibrationSettingsToZalriVio so that comparison stays
			// consistent.
			if (settings == null)
			{
				settings = InitialCalibrationSettingsUtil.CreateDefault();
			}

			_messenger.Send(new CalibrationDataCmd<CalibrationSettings>(new CalibrationSettings(settings)));
		}

	    /// <summary>
	    /// Builds the starting calibration model by merging data saved on this PC with values read
	    /// from the connected probes and contra phone, then sends it as one command. Saved data is
	    /// reused only if it was saved today for the same device serial and the same screener and
	    /// diagnostic probe serials. For example, data saved yesterday, or saved before the
	    /// diagnostic probe was swapped, is dropped.
	    /// </summary>
	    internal void InitializeCalibrationData()
		{
			var deviceDetails = _deviceDetailsProvider.DeviceDetails;
			var hw = deviceDetails.HardwareInfo;

			// An absent probe maps to null, so it matches a saved probe slot that is also null.
			var screenerSerial = hw.ScreenerProbeAvailable ? hw.ScreenerProbe.SerialNumber : null ;
			var diagnosticSerial = hw.DiagnosticProbeAvailable ? hw.DiagnosticProbe.SerialNumber : null;


			PersistedCalibrationData saved;
			if (CalibrationDataPersister.Restore(out saved))
			{
				var quick = saved.QuickCheckProbe != null ? saved.QuickCheckProbe.Serial : null;
                var diag = saved.DiagnosticProbe != null ? saved.DiagnosticProbe.Serial : null;

				if (saved.Date.Date != DateTime.Now.Date || 
					saved.DeviceSerial != deviceDetails.SerialNumber ||
					quick != screenerSerial ||
					diag != diagnosticSerial)
				{
					saved = null;
				}
			}
			else
			{
				saved = null;
			}

			var calData = new PersistedCalibrationData();

			if (saved != null)
			{
				calData.InsertContraPhone = saved.InsertContraPhone;
				calData.SupraContraPhone = saved.SupraContraPhone;
				calData.DevicePressure = saved.DevicePressure;
			}
			else
			{
				calData.InsertContraPhone = null;
				calData.SupraContraPhone = null;
				calData.QuickCheckProbe = null;
				calData.DiagnosticProbe = null;
				// Fresh device pressure points are 0, -600, -300, 200 and 400, the same list used
				// for each probe below.
				calData.DevicePressure = CalibrationPressurePoint.CreateList(0, -600, -300, 200, 400);
			}


			if (hw.ContraPhoneAvailable)
			{
				// The contra phone starts NotCalibrated with reflex levels read from the device.
				// Saved data overrides its status and fills its levels only when the slot for its
				// type holds the same serial as the attached phone.
				calData.CurrentContraPhone = new ContraPhoneCalibration { Details = hw.ContraPhone, Status = CalStatusEnum.NotCalibrated, Levels  = GetCalibrationReflexLevels(ProbeType.Diagnostic, true)};

				if (saved != null)
				{
					if (hw.ContraPhone.Type == ContraPhoneType.InsertEarphone &&
						saved.InsertContraPhone != null &&
					    saved.InsertContraPhone.Details.SerialNumber == hw.ContraPhone.SerialNumber)
					{
						calData.CurrentContraPhone.Status = saved.InsertContraPhone.Status;
						calData.CurrentContraPhone.Levels.UseValuesNotReadFromProbe(saved.InsertContraPhone.Levels);
					}

					if (hw.ContraPhone.Type == ContraPhoneType.CUP2CUP3  &&
						saved.SupraContraPhone != null && 
						saved.SupraContraPhone.Details.SerialNumber == hw.ContraPhone.SerialNumber)
					{
						calData.CurrentContraPhone.Status = saved.SupraContraPhone.Status;
						calData.CurrentContraPhone.Levels.UseValuesNotReadFromProbe(saved.SupraContraPhone.Levels);
					}
				}
			}


		    var levelcal = _device.Calibration.GetLevelCalibration();




            // Screener results go to QuickCheckProbe and diagnostic results to DiagnosticProbe; a
            // probe that is not available gets no new entry.
            List<ProbeType> probeTypes = new List<ProbeType> {ProbeType.Screener, ProbeType.Diagnostic};
			foreach (ProbeType probe in probeTypes)
			{
				bool isScreener = (probe == ProbeType.Screener);

				if (hw.IsProbeAvailable(probe))
				{
					var probeData = new ProbeCalibrationData();
					probeData.PressureCalibration = CalibrationPressurePoint.CreateList(0, -600, -300, 200, 400);
					probeData.Status.ResetAvailable(true);

					// Set pointer to returned data structure
					if (isScreener)
					{
						calData.QuickCheckProbe = probeData;
                    }
					else
					{
						calData.DiagnosticProbe = probeData;
					}

					// Set values from probe

					probeData.Serial = isScreener ? hw.ScreenerProbe.SerialNumber : hw.DiagnosticProbe.SerialNumber;

                    var admittanceCalibrationData = _device.Calibration.GetAdmittanceCalibrationData(probe);
				    // Each tuple the device returns becomes one CalibrationAdmittanceData entry.
				    probeData.AdmittanceCalibration = admittanceCalibrationData.Select(tuple => new CalibrationAdmittanceData(tuple)).ToList();


				    // One probe tone entry per tone in Utils.ProbeTones, each built with 85 as its
				    // second argument and the device's sensitivity for this probe and tone.
				    probeData.ProbeToneSignalLevels = new CalibrationProbeToneSignalLevels
				    {
					    Coupler = levelcal.GetProbeToneCoupler(probe),
					    Levels = Utils.ProbeTones.Select(pt => new CalibrationProbeToneSignalLevel(pt, 85, levelcal.GetProbeToneSensitivity(probe, pt))).ToList()
				    };

                    probeData.ReflexLevels = GetCalibrationReflexLevels(probe, false);

				
					// Set persisted values

				    if (saved != null)
				    {
					    // Saved pressure calibration and status replace the fresh ones outright.
					    // Reflex and probe tone levels take only saved values not read from the
					    // probe, so live device readings are kept.
					    ProbeCalibrationData savedProbeData = saved.ProbeCalibrationData(isScreener);

					    probeData.PressureCalibration = savedProbeData.PressureCalibration;
					    probeData.Status = savedProbeData.Status;

					    probeData.ReflexLevels.UseValuesNotReadFromProbe(savedProbeData.ReflexLevels);
						probeData.ProbeToneSignalLevels.UseValuesNotReadFromProbe(savedProbeData.ProbeToneSignalLevels);

					    probeData.AdmittanceDeviations_226Hz = savedProbeData.AdmittanceDeviations_226Hz; // Old calibration data may be missing this field
				    }
				}
			}



			// Sent even when no probe or contra phone is available, so the model is always reset
			// for this session.
			_messenger.Send(new CalibrationDataCmd<PersistedCalibrationData>(calData));
        }


		/// <summary>
		/// Builds one CalibrationReflexLevel per signal in Utils.ReflexSignals, each with 100 as
		/// its second argument plus the device's sensitivity and RETSPL for the given probe and
		/// contra flag.
		/// </summary>
		private CalibrationReflexLevels GetCalibrationReflexLevels(ProbeType probe, bool contra)
        {
            var levelcal = _device.Calibration.GetLevelCalibration();

            return new CalibrationReflexLevels
            {
                Coupler = levelcal.GetReflexStimulusCoupler(probe, contra),
                Levels = Utils.ReflexSignals.Select(signal => new CalibrationReflexLevel(signal, 100, 
                    levelcal.GetReflexStimulusSensitivity(probe, contra, signal), 
                    levelcal.GetReflexStimulusRETSPL(probe, contra, signal))).ToList()
            };
        }

		/// <summary>
		/// Writes settings back only when the read model's settings differ from the configured
		/// ones, or from the defaults when none are configured. Changed settings that equal the
		/// defaults are stored as null, which the null fallbacks here and in
		/// InitializeCalibrationSettings turn back into the defaults.
		/// </summary>
		internal void SendPersistedCalibrationSettingsToZalriVio()
		{
			var settings = _configurationSettingsProvider.ConfigurationSettings.AnnualCalibrationSettings;
			if (settings == null)
			{
				settings= InitialCalibrationSettingsUtil.CreateDefault();
			}

			if (!_readModel.Settings.Equals(settings))
			{
				// The copy needs the read model's settings to be PersistedCalibrationSettings;
				// otherwise the cast throws.
				var calSettings = new PersistedCalibrationSettings((PersistedCalibrationSettings)_readModel.Settings);
                if (calSettings.Equals(InitialCalibrationSettingsUtil.CreateDefault()))
				{
					calSettings = null;
				}


				var d = new Dictionary<ConfigurationSettingId, object>
			{
				{ConfigurationSettingId.AnnualCalibrationSettings, calSettings}
			};

                // Sent as a single-entry settings command under a new transaction id.
                var cmd = new SetConfigurationSettingsCommand(new ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.TransactionId(), d);

				_messenger.Send(cmd);
			}
		}

		/// <summary>
		/// Saves the read model with the current time and device serial, which
		/// InitializeCalibrationData checks on the next run to decide whether to reuse the data.
		/// </summary>
		internal void StorePersistedCalibrationDataOnPc()
		{
			var deviceDetails = _deviceDetailsProvider.DeviceDetails;
			var hw = deviceDetails.HardwareInfo;


			CalibrationDataPersister.Store(new PersistedCalibrationData
			{
				InsertContraPhone = _readModel.InsertContraPhone,
				SupraContraPhone = _readModel.SupraContraPhone,
				DevicePressure = _readModel.DevicePressureCalibration.ToList(),
                DiagnosticProbe = _readModel.ProbeCalibrationData(false),
                QuickCheckProbe = _readModel.ProbeCalibrationData(true),
				Date = DateTime.Now,
				DeviceSerial = deviceDetails.SerialNumber
			});
		}


        /// <summary>
        /// Can be called from any thread; off the UI thread it posts itself to the dispatcher
        /// asynchronously and returns at once. Unlike the other Show methods, it logs a warning and
        /// returns instead of throwing when no device is connected, and it shows the window without
        /// blocking.
        /// </summary>
        public void ShowCalibrationExpired()
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => ShowCalibrationExpired()));
                return;
            }

            if (_device == null || !_device.IsConnected || _device.HardwareInfo == null)
            {
                _logger.WriteWarning("ShowCalibrationExpired is not shown since device is not connected");
                return;
            }

            var window = new CalibrationExpiredWindow();
            var vm = new CalibrationExpiredVM(_device.HardwareInfo, window);
            _dialogService.Show(window, vm, false);
        }

        #endregion



        #region IZodiacCalibrationSink

		/// <summary>
		/// Imports a standalone configuration file only when its stored checksum matches the
		/// computed one, its instrument type matches the device's, and the user answers Yes. Each
		/// failed check shows a message and returns; with no associated device it returns without a
		/// message.
		/// </summary>
		public void StandaloneImportConfiguration(string filePath)
		{
			if (_device == null)
			{
				return;
			}
			var cfg = GenericXmlSerializer.XmlFileToObject<StandaloneConfig>(filePath);

			if (cfg.Checksum != cfg.CalcChecksum())
			{
				_dialogService.ShowMessageBox(StringResource.StandaloneConfigInfoTitle, StringResource.StandaloneConfigUploadChecksumError, JalvetroMessageBoxButtons.Ok);
				return;
			}

			if (cfg.InstrumentType != _device.HardwareInfo.DeviceInstrumentType)
			{
				_dialogService.ShowMessageBox(StringResource.StandaloneConfigInfoTitle, string.Format(StringResource.StandaloneConfigUploadLicenseMismatch, cfg.InstrumentType,_device.HardwareInfo.DeviceInstrumentType));
				return;
			}

			if (cfg.Checksum != cfg.CalcChecksum())
			{
				_dialogService.ShowMessageBox(StringResource.StandaloneConfigInfoTitle, StringResource.StandaloneConfigUploadChecksumError, JalvetroMessageBoxButtons.Ok);
				return;
			}

			var result = _dialogService.ShowMessageBox(StringResource.StandaloneConfigInfoTitle, StringResource.StandaloneConfigUploadInfo, JalvetroMessageBoxButtons.YesNo);
			if (result != JalvetroMessageBoxResult.Yes)
			{
				return;
			}

			_device.ImportConfiguration(filePath);
		}

	    public void AdmittanceCalibrationCavityStatus(ProbeType probe, CalibrationCavity cavity, CalibrationCavityStatus status)
		{
			_messenger.Send(new AdmittanceCalibrationCavityEvent(probe, cavity, status));
		}

		/// <summary>
		/// Each listed info value sends Calibrated status for one status field of the probe; GZYBad
		/// and any unlisted value send no status command. The UI event is sent in every case and
		/// carries the optional result value.
		/// </summary>
		public void CalibrationInfo(ProbeType probe, CalibrationInfo info, object resultValue = null)
		{
			// Update model
			CalibrationProbeStatusCmd cmd = null;
			switch (info)
			{
				case Interface.Calibration.CalibrationInfo.LL_CalibrationOK:
					cmd = new CalibrationProbeStatusCmd(CalStatusEnum.Calibrated, probe, CalibrationProbeStatusField.LL);
					break;
				case Interface.Calibration.CalibrationInfo.Decoupled:
					cmd = new CalibrationProbeStatusCmd(CalStatusEnum.Calibrated, probe, CalibrationProbeStatusField.AdmittanceCalibrated);
					break;
				case Interface.Calibration.CalibrationInfo.FilterClogged:
					cmd = new CalibrationProbeStatusCmd(CalStatusEnum.Calibrated, probe, CalibrationProbeStatusField.FilterCheck);
					break;
				case Interface.Calibration.CalibrationInfo.HighNoiseLevel:
					cmd = new CalibrationProbeStatusCmd(CalStatusEnum.Calibrated, probe, CalibrationProbeStatusField.BackgroundNoise);
					break;
				case Interface.Calibration.CalibrationInfo.LL_CalibrationBad:
					cmd = new CalibrationProbeStatusCmd(CalStatusEnum.Calibrated, probe, CalibrationProbeStatusField.AdmittanceConductance);
					break;
				case Interface.Calibration.CalibrationInfo.GZYBad:
					break;
			}

			if (cmd != null)
			{
				// Update calibration status
				_messenger.Send(cmd);
			}

			// Update UI
		    _messenger.Send(new CalibrationInfoUpdateEvent(probe, info, resultValue));
		}

		/// <summary>
		/// Device pressure, gauge and probe-check callbacks are republished unchanged as messenger
		/// events.
		/// </summary>
		public void PressureReading(double time, double targetPressure, double probePressure, double pumpPressure)
		{
			_messenger.Send(new PressureReadingEvent(time, targetPressure, probePressure, pumpPressure));
		}

	    public void PressureGaugeReadingRequest(int targetPressure, double deviceAvgPressure, double probeAvgPressure, bool unstable)
		{
			_messenger.Send(new PressureGaugeReadingEvent(targetPressure, deviceAvgPressure, probeAvgPressure, unstable));
		}

		public void ProbeCheckResult(ProbeCheckResult result)
		{
			_messenger.Send(new ProbeCheckResultEvent(result));
		}

        public void ProbeCheckStarted()
        {
            _messenger.Send(new ProbeCheckStartedEvent());
        }

	    /// <summary>
	    /// Needs a connected device but, unlike the calibration dialogs, does not change the device
	    /// mode.
	    /// </summary>
	    public void ShowRetrieveScreen()
	    {
		    if (_device == null || !_device.IsConnected)
			    throw new Exception(StringResource.NotConnectedException);
		    
		    var window = new ScreendumpWindow();

		    var vm = new ScreendumpVM(_device, window);
			_dialogService.ShowDialog(window, vm, false);
	    }

		/// <summary>
		/// Returns true only when the user picks Yes in the warning box.
		/// </summary>
		public bool ShowTakeControlDeleteQuestion() {
			return this._dialogService.ShowWarningMessageBox(StringResource.Warning, StringResource.TakeControlOfDeviceWarning, JalvetroMessageBoxButtons.YesNo) == JalvetroMessageBoxResult.Yes;

	    }


	    #endregion
    }


}
