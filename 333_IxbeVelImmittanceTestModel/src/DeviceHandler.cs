/*
 * Keeps one current immittance device and routes messenger events, power events and commands to
 * it, to its Zodiac or OtoFlex view, and to the matching calibration handler. The constructor
 * subscribes to six messenger event types and creates the event stream passed to the Zodiac status
 * sink. If the device manager already has a device, the constructor wires it up through SetDevice
 * and applies the stored ear. SetDevice is the only place that refreshes the cached device fields,
 * so every later handler reads state set there. Most Process overloads act on that cached state
 * and do nothing when the device or handler they need is absent.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.ConfigurationSettings.Interface;
using IxbeVel.Immittance.DataModel.Interface.Patient;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.ExternalPort.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.OtoFlex.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.Utility;
using IxbeVel.Immittance.Zodiac.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using Microsoft.Win32;

namespace IxbeVel.Immittance.TestModel
{
    [RegisterType(typeof(IDeviceHandler))]
    [RegisterType(typeof(ICommandModelRepository<DeviceHandlerId>))]
    public class DeviceHandler :
        IDeviceHandler,
        ICommandModelRepository<DeviceHandlerId>,
        ICommandModel<DeviceHandlerId, IDomainCommand<DeviceHandlerId>>
    {
        #region Variables

        private readonly IMessenger _messenger;
        /// <summary>
        /// Current device, replaced on each SetDevice call; null until the manager reports one, so
        /// handlers that touch it first check for null.
        /// </summary>
        private IImmittanceDevice _device;
        /// <summary>
        /// Same object as _device when it implements the OtoFlex interface, otherwise null;
        /// assigned only in SetDevice.
        /// </summary>
        private IOtoFlexDevice _otoflexDevice;
        /// <summary>
        /// Same object as _device when it implements the Zodiac interface, otherwise null; the
        /// power, patient, probe and take-control paths return early when it is null.
        /// </summary>
        private IZodiacDevice _zodiacDevice;
        /// <summary>
        /// Chosen in SetDevice from _calibrationDeviceHandlers by device type; null when no
        /// candidate matches, and every Show command then does nothing.
        /// </summary>
        private IZodiacDeviceHandler _zodiacDeviceHandler;
        private readonly ILogger _logger;
        private readonly ImmittanceStatusSink _immittanceStatusSink;
        private readonly ZodiacDeviceStatusSink _zodiacDeviceStatusSink;
        private readonly IImmittanceDeviceManager _immittanceDeviceManager;

        /// <summary>
        /// Created per instance, initialized empty and handed to the Zodiac status sink, which
        /// receives it at construction.
        /// </summary>
        private readonly IEventStream<DeviceHandlerId> _stream;
        /// <summary>
        /// Injected candidates; SetDevice keeps the first whose DeviceType equals the current
        /// device's type.
        /// </summary>
        private readonly IZodiacDeviceHandler[] _calibrationDeviceHandlers;

        /// <summary>
        /// Read once here and used by the platform event handler as the target probe tone, so a
        /// later settings change reaches it only if the repository returns the same object.
        /// </summary>
        private readonly IGeneralMeasurementSettings _generalMs;

        #endregion

        #region Construction

        public DeviceHandler(IMessenger messenger, ILogger logger,
                             IImmittanceDeviceManager immittanceDeviceManager,
                             ISettingsRepository msRepo, IExternalPort externalPort,
                             IObjectFactory<IEventStream<DeviceHandlerId>> calStreamFactory,
                             IZodiacDeviceHandler[] calibrationDeviceHandlers)
        {
            _messenger = messenger;
            _logger = logger;

            // The cast assumes the repository returns general measurement settings for this id;
            // any other type throws InvalidCastException and stops construction.
            _generalMs = (IGeneralMeasurementSettings)msRepo.GetSettings(GeneralMeasurementSettingModelId.UniqueId);

            messenger.Register<ImmittanceDeviceChangedEvent>(this, HandleImmittanceDeviceChangedEvent);
            messenger.Register<ConfigurationSettingsUpdatedEvent>(this, HandleConfigurationSettingsUpdatedEvent);
            messenger.Register<GeneralMeasurementSettingsUpdatedEvent>(this, HandleEvent);
            messenger.Register<PlatformEvent>(this, HandleEvent);
            messenger.Register<PatientUpdatedEvent>(this, HandleEvent);
            messenger.Register<DeviceConnectionStateChangedEvent>(this, HandleEvent);

            // The stream must exist and be initialized before the Zodiac sink is built, because
            // the sink takes it as a constructor argument.
            _stream = calStreamFactory.CreateInstance();
            _stream.Initialize(UniqueAggregateId<DeviceHandlerId>.UniqueId,
                               new IEvent<DeviceHandlerId>[] {}, null);

            // Both sinks use the same fixed aggregate id that GetId returns.
            _immittanceStatusSink = new ImmittanceStatusSink(UniqueAggregateId<DeviceHandlerId>.UniqueId,
                                                             messenger, logger, msRepo, externalPort);
            _zodiacDeviceStatusSink = new ZodiacDeviceStatusSink(UniqueAggregateId<DeviceHandlerId>.UniqueId, messenger,
                                                                 logger, externalPort, msRepo, _stream);

            _immittanceDeviceManager = immittanceDeviceManager;

            _calibrationDeviceHandlers = calibrationDeviceHandlers;
            
            // The stored ear is applied only to a device present at construction; devices arriving
            // later through ImmittanceDeviceChangedEvent go through SetDevice without this step.
            if (_immittanceDeviceManager.CurrentDevice != null)
            {
                SetDevice(_immittanceDeviceManager.CurrentDevice);
                // Must follow SetDevice, which is what assigns _device.
                _device.SetEar(GetEarAtStartup(msRepo));
            }

            SystemEvents.PowerModeChanged += OnPowerChange;
        }

        /// <summary>
        /// Fetches the general measurement settings again by id and returns only their Ear.
        /// </summary>
        private static Ear GetEarAtStartup(ISettingsRepository msRepo)
        {
            var mSettings = (IGeneralMeasurementSettings)msRepo.GetSettings(GeneralMeasurementSettingModelId.UniqueId);
            return mSettings.Ear;
        }

        /// <summary>
        /// Acts only on a Zodiac device: resume reconnects it if disconnected, suspend disconnects
        /// it if connected, and other power modes are ignored.
        /// </summary>
        private void OnPowerChange(object obj, PowerModeChangedEventArgs ev)
        {
            if (_zodiacDevice == null)
            {
                return;
            }

            switch (ev.Mode)
            {
                case PowerModes.Resume:
                    if (!_zodiacDevice.IsConnected)
                    {
                        _zodiacDevice.Connect();
                    }
                    break;

                case PowerModes.Suspend:
                    if (_zodiacDevice.IsConnected)
                    {
                        _zodiacDevice.Disconnect();
                    }
                    break;
            }
        }

        private void HandleImmittanceDeviceChangedEvent(ImmittanceDeviceChangedEvent ev)
        {
            SetDevice(ev.ImmittanceDevice);
        }

        /// <summary>
        /// Order matters: the status sink is given the device before the casts and handler lookup,
        /// and the Zodiac sink is associated before its controllable and active probe values are
        /// pushed.
        /// </summary>
        private void SetDevice(IImmittanceDevice device)
        {
            _device = device;
            _immittanceStatusSink.AssociateDevice(_device);

            _zodiacDevice = _device as IZodiacDevice;

            _otoflexDevice = _device as IOtoFlexDevice;

            // If two handlers share the device type the first wins; if none match the result is
            // null and the null-conditional call below skips association.
            _zodiacDeviceHandler =
                _calibrationDeviceHandlers.Where(h => h.DeviceType == _device.DeviceInfo.DeviceType)
                                          .FirstOrDefault();
            _zodiacDeviceHandler?.AssociateDevice(_device);

            if (_zodiacDevice != null)
            {
                _zodiacDeviceStatusSink.AssociateDevice(_zodiacDevice);
                _zodiacDeviceStatusSink.ControllableChanged(_zodiacDevice.Controllable);
                _zodiacDeviceStatusSink.ActiveProbeChanged(_zodiacDevice.ActiveProbe);
            }

            // A connected device reports connection and hardware info to the status sink;
            // otherwise an UpdateDeviceInformationCommand with a fresh transaction id carries only
            // DeviceInfo.
            if (_device.IsConnected)
            {
                _immittanceStatusSink.Connected();
                _immittanceStatusSink.HardwareInfoChanged(_device.HardwareInfo);
            }
            else
            {
                var newDeviceinfoCommand = new UpdateDeviceInformationCommand(new TransactionId(),
                                                                              _device.DeviceInfo);
                _messenger.Send(newDeviceinfoCommand);
            }
        }

        /// <summary>
        /// Every date is compared strictly against today minus one year, so a calibration done
        /// exactly one year ago today is still valid and one done a day earlier counts as expired.
        /// </summary>
        private static bool IsCalibrationExpired(HardwareInfo hardwareInfo)
        {
            var yearAgo = DateTime.Today.AddYears(-1);

            if (hardwareInfo.PressureCalibrationDate < yearAgo)
            {
                return true;
            }

            // A probe counts only when it is both present and flagged available; either its
            // calibration or its admittance calibration date being too old is enough.
            if (hardwareInfo.ScreenerProbe != null && hardwareInfo.ScreenerProbeAvailable)
            {
                if (hardwareInfo.ScreenerProbe.CalibrationDate < yearAgo
                    || hardwareInfo.ScreenerProbe.AdmittanceCalibrationDate < yearAgo)
                {
                    return true;
                }
            }

            if (hardwareInfo.DiagnosticProbe != null && hardwareInfo.DiagnosticProbeAvailable)
            {
                if (hardwareInfo.DiagnosticProbe.CalibrationDate < yearAgo
                    || hardwareInfo.DiagnosticProbe.AdmittanceCalibrationDate < yearAgo)
                {
                    return true;
                }
            }

            // The contra phone is judged on its calibration date alone.
            if (hardwareInfo.DiagnosticProbe != null && hardwareInfo.ContraPhoneAvailable
                && hardwareInfo.ContraPhone.CalibrationDate < yearAgo)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reacts only when the update includes the UseOnlyOtoAir key and an OtoFlex device is
        /// held; the setting value is cast to bool, so a non-bool value throws.
        /// </summary>
        private void HandleConfigurationSettingsUpdatedEvent(ConfigurationSettingsUpdatedEvent ev)
        {
            if (ev.NewSettings.Any(x => x.Key == ConfigurationSettingId.UseOnlyOtoAirEnabled)
                && _otoflexDevice != null)
            {
                var useOnlyOtoAirSetting = ev.NewSettings.FirstOrDefault(x =>
                    x.Key == ConfigurationSettingId.UseOnlyOtoAirEnabled);
                _otoflexDevice.SetUseOnlyOTOair((bool)useOnlyOtoAirSetting.Value);
            }
        }

        /// <summary>
        /// The conditions short-circuit, so the calibration dates are checked only on a connect of
        /// an OtoFlex subtype device, and the dialog needs a matching handler.
        /// </summary>
        private void HandleEvent(DeviceConnectionStateChangedEvent ev)
        {
            if (ev.Connected
                && _device.DeviceInfo.DeviceSubType == Interface.DeviceSubType.Otoflex
                && IsCalibrationExpired(_device.HardwareInfo)
                && _zodiacDeviceHandler != null)
            {
                _zodiacDeviceHandler.ShowCalibrationExpired();
            }
        }

        /// <summary>
        /// Ignored without a device or event; ear and probe tone are applied independently, so an
        /// update may change one, both or neither.
        /// </summary>
        private void HandleEvent(GeneralMeasurementSettingsUpdatedEvent ev)
        {
            if (_device != null && ev != null)
            {
                if (ev.HasNewEar())
                {
                    _device.SetEar(ev.GetEar());
                }

                if (ev.HasNewProbeTone())
                {
                    _device.SetProbeToneFrequency(ev.GetProbeTone());
                }
            }
        }

        /// <summary>
        /// Runs in three stages: a development-tweak stage that connects or disconnects directly, a
        /// controllable-Zodiac stage that sets mode and probe tone, and a final stage that moves
        /// the active probe to diagnostic for listed screens.
        /// </summary>
        private void HandleEvent(PlatformEvent ev)
        {
            if (DevelopmentTweaks.IsEnabled("ZodiacOaeDevelopment"))
            {
                switch (ev.Description)
                {
                    case PlatformEventId.ZodiacOaeActivated:
                        _zodiacDevice.Connect();
                        break;

                    case PlatformEventId.ZodiacOaeDeactivated:
                        _zodiacDevice.Disconnect();
                        // Returning here skips both later stages for a deactivation under the
                        // tweak.
                        return;
                }
            }

            if (_zodiacDevice != null && _zodiacDevice.Controllable)
            {
                switch (ev.Description)
                {
                    case PlatformEventId.ZodiacOaeActivated:
                        // This is not preceded by an a SoftwareScreenActivated like all other
                        // tests so call the Immittance device directly
                        _zodiacDevice.Mode = ZodiacDeviceMode.OtoAcoustic;
                        // The tone is sent only when the active tone differs from the configured
                        // one, here and in the cases below.
                        if (_zodiacDevice.ActiveProbeToneFrequency != _generalMs.ProbeToneFrequency)
                        {
                            _device.SetProbeToneFrequency(_generalMs.ProbeToneFrequency);
                        }
                        break;

                    case PlatformEventId.ZodiacOaeDeactivated:
                        if (_zodiacDevice.Controllable)
                        {
                            _zodiacDevice.Mode = ZodiacDeviceMode.DPgram;
                        }
                        break;

                    case PlatformEventId.SoftwareScreenActivated:
                    case PlatformEventId.TympanometryActivated:
                    case PlatformEventId.ZodiakTeoaeActivated:
                    case PlatformEventId.ZodiakAereflexActivated:
                    case PlatformEventId.ProbeCheckActivated:
                        if (_zodiacDevice.ActiveProbeToneFrequency != _generalMs.ProbeToneFrequency)
                        {
                            _device.SetProbeToneFrequency(_generalMs.ProbeToneFrequency);
                        }
                        break;

                    case PlatformEventId.AuralComfortRegistrationActivated:
                        // This screen uses the fixed value 226 rather than the configured probe
                        // tone.
                        if (_zodiacDevice.ActiveProbeToneFrequency != 226)
                        {
                            _device.SetProbeToneFrequency(226);
                        }
                        break;
                }
            }

            // Runs whether or not the Zodiac device is controllable;
            // CorrectActiveProbeToDiagnostic does its own null and availability checks.
            switch (ev.Description)
            {
                case PlatformEventId.SoftwareScreenActivated:
                case PlatformEventId.TympanometryActivated:
                case PlatformEventId.ZodiakAereflexActivated:
                case PlatformEventId.ZodiakReflexDecayActivated:
                case PlatformEventId.ZodiakDPgramActivated:
                case PlatformEventId.AuralComfortRegistrationActivated:
                case PlatformEventId.ZodiakTeoaeActivated:
                    CorrectActiveProbeToDiagnostic();
                    break;
            }
        }

        /// <summary>
        /// The patient is forwarded only to a connected Zodiac device.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void HandleEvent(PatientUpdatedEvent ev)
        {
            if (_zodiacDevice == null)
            {
                return;
            }

            if (_zodiacDevice.IsConnected)
            {
                _zodiacDevice.UpdatePatient(ev.PatientInfo);
            }
        }

        /// <summary>
        /// Switches to the diagnostic probe only when one is available and not already active, and
        /// tells the status sink only when a change was made.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void CorrectActiveProbeToDiagnostic()
        {
            if (_zodiacDevice == null)
            {
                return;
            }

            if (!_zodiacDevice.HardwareInfo.DiagnosticProbeAvailable)
            {
                return;
            }

            if (_zodiacDevice.ActiveProbe != ProbeType.Diagnostic)
            {
                _zodiacDevice.ActiveProbe = ProbeType.Diagnostic;
                _zodiacDeviceStatusSink.ActiveProbeChanged(ProbeType.Diagnostic);
            }
        }

        /// <summary>
        /// Same test as HoldsImmittanceDevice, exposed internally as a property.
        /// </summary>
        internal bool HasDevice => _device != null;

        #endregion

        #region Process

        public bool HoldsImmittanceDevice()
        {
            return _device != null;
        }

        public IImmittanceDevice ImmittanceDevice => _device;

        /// <summary>
        /// The probe is set and reported to the sink only when it differs from the active one.
        /// </summary>
        public void Process(SetActiveProbeCommand cmd)
        {
            if (_zodiacDevice == null)
            {
                return;
            }

            if (_zodiacDevice.ActiveProbe != cmd.Probe)
            {
                _zodiacDevice.ActiveProbe = cmd.Probe;
                _zodiacDeviceStatusSink.ActiveProbeChanged(cmd.Probe);
            }
        }

        /// <summary>
        /// Forwarded without comparing against the current tone.
        /// </summary>
        public void Process(SetActiveProbeToneFrequencyCommand cmd)
        {
            if (_zodiacDevice == null)
            {
                return;
            }

            _zodiacDevice.SetProbeToneFrequency(cmd.ProbeToneFrequency);
        }

        /// <summary>
        /// The generic overload accepts any command and does nothing with it.
        /// </summary>
        public void Process(IDomainCommand<DeviceHandlerId> cmd)
        {
        }

        /// <summary>
        /// When the device holds data the user is asked through the handler: declining leaves data
        /// and control untouched, accepting deletes all data before control is requested. Data
        /// without a handler throws.
        /// </summary>
        public void Process(TakeControlCommand cmd)
        {
            if (_zodiacDevice != null)
            {
                if (_zodiacDevice.HasData())
                {
                    if (_zodiacDeviceHandler == null)
                    {
                        throw new Exception("Process(TakeControlCommand) Data on device but no _zodiacDeviceHandler");
                    }

                    if (!_zodiacDeviceHandler.ShowTakeControlDeleteQuestion())
                    {
                        return;
                    }

                    _zodiacDevice.DeleteAllData();
                }

                _zodiacDevice.RequestControl();
            }
        }

        /// <summary>
        /// This and the following Show commands are delegated to the calibration handler only when
        /// one matched the device, and are otherwise ignored.
        /// </summary>
        public void Process(ShowAnnualCalibrationCommand cmd)
        {
            if (_zodiacDeviceHandler != null)
            {
                _zodiacDeviceHandler.ShowAnnualCalibration();
            }
        }

        public void Process(ShowAdmittanceCalibrationCommand cmd)
        {
            if (_zodiacDeviceHandler != null)
            {
                _zodiacDeviceHandler.ShowAdmittanceCalibration();
            }
        }

        public void Process(ShowProbeCheckCommand cmd)
        {
            if (_zodiacDeviceHandler != null)
            {
                _zodiacDeviceHandler.ShowProbeCheck();
            }
        }

        public void Process(ShowCalibrationExpiredCommand cmd)
        {
            if (_zodiacDeviceHandler != null)
            {
                _zodiacDeviceHandler.ShowCalibrationExpired();
            }
        }

        public void Process(StandaloneScreendumpCommand cmd)
        {
            if (_zodiacDeviceHandler != null)
            {
                _zodiacDeviceHandler.ShowRetrieveScreen();
            }
        }

        /// <summary>
        /// Export goes straight to the Zodiac device, while import below goes through the
        /// calibration handler.
        /// </summary>
        public void Process(StandaloneConfigExportCommand cmd)
        {
            if (_zodiacDevice != null)
            {
                _zodiacDevice.ExportConfiguration(cmd.FilePath);
            }
        }

        public void Process(StandaloneConfigImportCommand cmd)
        {
            if (_zodiacDeviceHandler != null)
            {
                _zodiacDeviceHandler.StandaloneImportConfiguration(cmd.FilePath);
            }
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Disconnects the device only if it is connected, then marks the instance disposed in
        /// either case.
        /// </summary>
        public void Dispose()
        {
            if (_device != null && _device.IsConnected)
            {
                _device.Disconnect();
            }
            IsDisposed = true;
        }

        public bool IsDisposed { get; private set; }

        #endregion

        #region ICommandModelRepository<DeviceHandlerId> Members

        /// <summary>
        /// Returns itself
        /// </summary>
        /// <param name="aggregateId">DeviceHandlerId</param>
        /// <returns>The DeviceHandler</returns>
        public ICommandModel<DeviceHandlerId, IDomainCommand<DeviceHandlerId>> GetCommandModel(DeviceHandlerId aggregateId)
        {
            // The id argument is not consulted, since one instance serves the single fixed
            // aggregate.
            return this;
        }

        /// <summary>
        /// The same fixed id given to the stream and both status sinks.
        /// </summary>
        public DeviceHandlerId GetId()
        {
            return UniqueAggregateId<DeviceHandlerId>.UniqueId;
        }

        #endregion
    }
}
