/*
 * Keeps the connected immittance device's details as an event-sourced model. DeviceDetailsModel
 * takes update commands and turns each one into an event that it pushes onto a single event stream
 * under one fixed aggregate id. DeviceDetailsReadModel is registered with that stream as its query
 * model, and its Process overloads copy each event's values into public properties. The read model
 * fills its starting state from the device manager's current device. It recomputes the maximum
 * stimulus level tables only when the contra phone type or the availability of an ipsi probe
 * changes, and then sends a MaxStimulusLevelsChangedEvent through the messenger.
 */
using System;
using System.Collections.Generic;
#pragma warning disable 1591
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.ConfigurationSettings.Interface;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.Zodiac.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DeviceValues
{
    /// <summary>
    /// Registered as a global singleton for three interfaces, this class is both the command
    /// handler and its own repository. Each GetCommandModel overload returns this instance whatever
    /// id is passed, so every command goes to the same stream.
    /// </summary>
    [RegisterType(typeof (IDeviceDetailsProvider))]
    [RegisterType(typeof(ICommandModelRepository<DeviceDetailsId>))]
    [RegisterType(typeof(ICommandModelRepository<HardwareInfoId>))]
    public class DeviceDetailsModel : IDeviceDetailsProvider,
                                      ICommandModel<DeviceDetailsId, IDomainCommand<DeviceDetailsId>>,
                                      IGlobalSingletonDependency,
                                      ICommandModelRepository<DeviceDetailsId>,
                                      ICommandModelRepository<HardwareInfoId>,
                                      ICommandModel<HardwareInfoId, IDomainCommand<HardwareInfoId>>,
                                      ICommandModel<DeviceDetailsId, UpdateDeviceConnectionStateCommand>,
                                      ICommandModel<DeviceDetailsId, UpdateActiveProbeCommand>,
                                      ICommandModel<DeviceDetailsId, UpdateDeviceInformationCommand>,
                                      ICommandModel<HardwareInfoId, UpdateHardwareInfoCommand>,
                                      ICommandModel<DeviceDetailsId, UpdateControllableCommand>
    {
        /// <summary>
        /// Created once from the factory and initialized in the constructor with the unique id, an
        /// empty event history and a reset event.
        /// </summary>
        private readonly IEventStream<DeviceDetailsId> _stream;
        private readonly IMessenger _messenger;
        /// <summary>
        /// The same instance is exposed through DeviceDetails, so readers see the state as events
        /// update it.
        /// </summary>
        private readonly DeviceDetailsReadModel _deviceDetailsReadModel;
        private readonly IImmittanceDeviceManager _deviceManager;

        public DeviceDetailsModel(IObjectFactory<IEventStream<DeviceDetailsId>> streamFactory, IMessenger messenger,
                                  IImmittanceDeviceManager deviceManager)
        {
            _stream = streamFactory.CreateInstance();
            _messenger = messenger;
            _deviceManager = deviceManager;

            // The stream is initialized before the read model is registered on it.
            _stream.Initialize(UniqueAggregateId<DeviceDetailsId>.UniqueId, new IEvent<DeviceDetailsId>[0],
                               new DeviceDetailsResetEvent());

            // The read model's constructor calls Reset, so it reads the current device and may
            // send a MaxStimulusLevelsChangedEvent before it is registered with the stream.
            _deviceDetailsReadModel = new DeviceDetailsReadModel(_deviceManager, _messenger);
            _stream.RegisterQueryModel(_deviceDetailsReadModel);
        }

        /// <summary>
        /// Always the same unique id, matching the id the stream was initialized with.
        /// </summary>
        public DeviceDetailsId DeviceDetailsId { get { return UniqueAggregateId<DeviceDetailsId>.UniqueId; } }

        public IDeviceDetails DeviceDetails
        {
            get { return _deviceDetailsReadModel; }
        }

        public ICommandModel<DeviceDetailsId, IDomainCommand<DeviceDetailsId>> GetCommandModel(DeviceDetailsId aggregateId)
        {
            return this;
        }

        [ExcludeFromCodeCoverage]
        public ICommandModel<HardwareInfoId, IDomainCommand<HardwareInfoId>> GetCommandModel(
            HardwareInfoId aggregateId)
        {
            return this;
        }

        /// <summary>
        /// Fallback for DeviceDetailsId commands that have no specific overload; it throws rather
        /// than ignoring the command.
        /// </summary>
        public void Process(IDomainCommand<DeviceDetailsId> cmd)
        {
            throw new InvalidOperationException("Unknown command: " + cmd);
        }

        [ExcludeFromCodeCoverage]
        public void Process(IDomainCommand<HardwareInfoId> cmd)
        {
            throw new InvalidOperationException("Unknown command: " + cmd);
        }

        public void Process(UpdateDeviceConnectionStateCommand cmd)
        {
            // Both flags go into the event, but the read model only copies Connected from it.
            var ev = new DeviceConnectionStateChangedEvent(cmd.Connected, cmd.Connecting);
            _stream.Push(cmd.TransactionId, ev);
        }

        public void Process(UpdateActiveProbeCommand cmd)
        {
            var ev = new ActiveProbeChangedEvent(cmd.ActiveProbe);
            _stream.Push(cmd.TransactionId, ev);
        }

        public void Process(UpdateDeviceInformationCommand cmd)
        {
            var ev = new DeviceInformationUpdatedEvent(cmd.DeviceInformation);
            _stream.Push(cmd.TransactionId, ev);
        }

        /// <summary>
        /// The capabilities command is sent through the messenger before the hardware info event is
        /// pushed. So the capabilities are requested before the read model sees the new
        /// HardwareInfo and recomputes stimulus levels.
        /// </summary>
        public void Process(UpdateHardwareInfoCommand cmd)
        {
            // Hier müssen wir die Capabilities setzen
            var capability = cmd.Info.Capabilities;

            var command = new SetCapabilitiesCommand(cmd.TransactionId, capability);
            _messenger.Send(command);
            
            var ev = new HardwareInfoUpdatedEvent(cmd.Info);
            _stream.Push(cmd.TransactionId, ev);
        }

        public void Process(UpdateControllableCommand cmd)
        {
            _stream.Push(cmd.TransactionId, new ControllableChangedEvent(cmd.Controllable));
        }
    }

    /// <summary>
    /// Query-side view of the device. Its state comes from the current device at construction or
    /// Reset, and after that only from the events passed to its Process overloads.
    /// </summary>
    public class DeviceDetailsReadModel : IDeviceDetails,
                                          IQueryModel<IEvent<DeviceDetailsId>>,
                                          IQueryModel<DeviceConnectionStateChangedEvent>,
                                          IQueryModel<ActiveProbeChangedEvent>,
                                          IQueryModel<HardwareInfoUpdatedEvent>,
                                          IQueryModel<DeviceInformationUpdatedEvent>,
                                          IQueryModel<ControllableChangedEvent>
    {
        private readonly IImmittanceDeviceManager _deviceManager;
        private readonly IMessenger _messenger;

        /// <summary>
        /// These two fields hold the values from the last recompute, so that
        /// UpdateMaxStimulusLevelStatus can tell when something changed. When Reset finds no
        /// hardware info, its first call computes None, which differs from the initial Unknown, so
        /// the tables are filled in and the change event is sent.
        /// </summary>
        private bool _ipsiProbeConnected = false;
        private ContraPhoneType _contraPhone = ContraPhoneType.Unknown;

        /// <summary>
        /// Fallback table of 125 for each of nine signal types, used for ipsi pulsed and contra
        /// levels. This same dictionary instance is assigned to the public properties, so any
        /// change made through them changes the fallback too.
        /// </summary>
        private readonly Dictionary<ReflexSignalType, int> defaultMaxStimulusLevels = new Dictionary<ReflexSignalType, int>()
        {
            { ReflexSignalType.BroadbandNoise, 125 },
            { ReflexSignalType.PinkNoise, 125 },
            { ReflexSignalType.SpeechNoise, 125 },
            { ReflexSignalType.OneKHz, 125 },
            { ReflexSignalType.TwoKHz, 125 },
            { ReflexSignalType.FourKHz, 125 },
            { ReflexSignalType.Tone500HzIpsiSteadyState, 125 },
            { ReflexSignalType.Tone500HzIpsiPulse, 125 },
            { ReflexSignalType.Tone1000HZIpsiSteadyState, 125 }
        };

        /// <summary>
        /// Steady-state fallback, holding only the two noise types, each at 125.
        /// </summary>
        private readonly Dictionary<ReflexSignalType, int> defaultMaxStimulusLevelsSteady = new Dictionary<ReflexSignalType, int>()
        {
            { ReflexSignalType.BroadbandNoise, 125 },
            { ReflexSignalType.PinkNoise, 125 }
        };

        public DeviceDetailsReadModel(IImmittanceDeviceManager deviceManager, IMessenger messenger)
        {
            _deviceManager = deviceManager;
            _messenger = messenger;

            Reset();
        }

        public bool Connected { get; private set; }
        public ProbeType ActiveProbe { get; private set; }
        public HardwareInfo HardwareInfo { get; private set; }
        public bool Controllable { get; private set; }

        // device information
        public string DeviceName { get; private set; }
        public string SerialNumber { get; private set; }
        public DeviceType DeviceType { get; private set; }
        public DeviceSubType DeviceSubType { get; private set; }

        public Dictionary<ReflexSignalType, int> MaxStimulusLevelIpsiPulsed { get; private set; }
        public Dictionary<ReflexSignalType, int> MaxStimulusLevelIpsiSteady { get; private set; }
        public Dictionary<ReflexSignalType, int> MaxStimulusLevelContra { get; private set; }

        public int NumberOfTymps { get; private set; }

        /// <summary>
        /// Unlike the other device properties, these counts have public setters.
        /// </summary>
        public int NumberOfReflexScreenings { get; set; }

        public int NumberOfReflexThresholds { get; set; }

        public int NumberOfReflexDecays { get; set; }

        public int NumberOfProbeChecks { get; set; }

        public int NumberOfAdmittanceCalibrations { get; set; }

        /// <summary>
        /// Reads a snapshot of the current device. If no device is present, it resets to defaults
        /// but leaves the NumberOf counts as they were. DeviceName becomes empty, while
        /// SerialNumber becomes null. A device that is not an IZodiacDevice gets no probe, is not
        /// controllable and has null hardware info.
        /// </summary>
        public void Reset()
        {
            if (_deviceManager != null && _deviceManager.CurrentDevice != null)
            {
                var device = _deviceManager.CurrentDevice;
                var zodiacDevice = device as IZodiacDevice;

                Connected = device.IsConnected;

                DeviceType = device.DeviceInfo.DeviceType;
                DeviceSubType = device.DeviceInfo.DeviceSubType;
                DeviceName = device.DeviceInfo.Name;
                SerialNumber = device.DeviceInfo.SerialNumber;
                NumberOfTymps = device.DeviceInfo.NumberOfTymps;
                NumberOfReflexScreenings = device.DeviceInfo.NumberOfRefelexScreenings;
                NumberOfReflexThresholds = device.DeviceInfo.NumberOfRefelexThresholds;
                NumberOfReflexDecays = device.DeviceInfo.NumberOfReflexDecays;
                NumberOfProbeChecks = device.DeviceInfo.NumberOfProbeChecks;
                NumberOfAdmittanceCalibrations = device.DeviceInfo.NumberOfAdmittanceCalibrations;

                if (zodiacDevice != null)
                {
                    ActiveProbe = zodiacDevice.ActiveProbe;
                    Controllable = zodiacDevice.Controllable;
                    // HardwareInfo is read through the IImmittanceDevice interface of the same
                    // object.
                    HardwareInfo = ((IImmittanceDevice)zodiacDevice).HardwareInfo;
                }
                else
                {
                    ActiveProbe = ProbeType.None;
                    Controllable = false;
                    HardwareInfo = null;
                }
            }
            else
            {
                Connected = false;
                ActiveProbe = ProbeType.None;
                DeviceType = DeviceType.Unknown;
                DeviceSubType = DeviceSubType.None;
                DeviceName = String.Empty;
                Controllable = false;
                HardwareInfo = null;
                SerialNumber = null;
            }

            // Runs after both branches, so the HardwareInfo set above decides the contra phone and
            // probe state.
            UpdateMaxStimulusLevelStatus();
        }

        /// <summary>
        /// Catch-all for other DeviceDetailsId events, which leave the state unchanged.
        /// </summary>
        public void Process(IEvent<DeviceDetailsId> ev) { }

        public void Process(DeviceConnectionStateChangedEvent ev)
        {
            Connected = ev.Connected;
        }

        public void Process(ActiveProbeChangedEvent ev)
        {
            ActiveProbe = ev.ActiveProbe;
        }

        public void Process(ControllableChangedEvent ev)
        {
            Controllable = ev.Controllable;
        }

        /// <summary>
        /// Copies the identity and count fields only; HardwareInfo and the stimulus tables stay as
        /// they are.
        /// </summary>
        public void Process(DeviceInformationUpdatedEvent ev)
        {
            DeviceName = ev.DeviceInformation.Name;
            DeviceType = ev.DeviceInformation.DeviceType;
            DeviceSubType = ev.DeviceInformation.DeviceSubType;
            SerialNumber = ev.DeviceInformation.SerialNumber;
            NumberOfTymps = ev.DeviceInformation.NumberOfTymps;
            NumberOfReflexScreenings = ev.DeviceInformation.NumberOfRefelexScreenings;
            NumberOfReflexThresholds = ev.DeviceInformation.NumberOfRefelexThresholds;
            NumberOfReflexDecays = ev.DeviceInformation.NumberOfReflexDecays;
            NumberOfProbeChecks = ev.DeviceInformation.NumberOfProbeChecks;
            NumberOfAdmittanceCalibrations = ev.DeviceInformation.NumberOfAdmittanceCalibrations;
        }

        /// <summary>
        /// A new HardwareInfo can change the contra phone or probe availability, so the check for a
        /// stimulus level change runs again.
        /// </summary>
        public void Process(HardwareInfoUpdatedEvent ev)
        {
            HardwareInfo = ev.HardwareInfo;

            UpdateMaxStimulusLevelStatus();
        }

        private void UpdateMaxStimulusLevelStatus()
        {
            // The contra phone is None when there is no hardware info or the phone is not
            // available; otherwise it is the reported phone type.
            var contraPhone = HardwareInfo != null && HardwareInfo.ContraPhoneAvailable
                ? HardwareInfo.ContraPhone.Type
                : ContraPhoneType.None;

            // An ipsi probe counts as connected if either a screener or a diagnostic probe is
            // available.
            var ipsiProbeConnected = HardwareInfo != null && (HardwareInfo.ScreenerProbeAvailable ||
                                                              HardwareInfo.DiagnosticProbeAvailable);

            // The tables are recomputed and the event sent only on a change. For example, if TDH39
            // with a probe available is followed by another update with TDH39 and a probe
            // available, nothing is recomputed and no event is sent.
            if (_contraPhone != contraPhone || ipsiProbeConnected != _ipsiProbeConnected)
            {
                _contraPhone = contraPhone;
                _ipsiProbeConnected = ipsiProbeConnected;

                // update DeviceDetails ReadModel
                SetMaxStimulusLevels();

                // notify all ReadModel clients
                var evMaxStimulusLevelsChanged = new MaxStimulusLevelsChangedEvent();
                _messenger.Send(evMaxStimulusLevelsChanged);
            }
        }

        /// <summary>
        /// For an IZodiacDevice, the device is asked for ipsi levels with contra None: pulsed with
        /// true and steady with false. Contra levels come from the device only for TDH39 or HDA200;
        /// any other phone, including None, gets the default table. Without such a device, all
        /// three tables use the defaults, and steady gets the two-entry table.
        /// </summary>
        private void SetMaxStimulusLevels()
        {
            if (_deviceManager != null 
				&& _deviceManager.CurrentDevice != null
                && _deviceManager.CurrentDevice is IZodiacDevice)
            {
                var device = _deviceManager.CurrentDevice as IZodiacDevice;
                MaxStimulusLevelIpsiPulsed = device.GetMaxStimulusLevel(ContraPhoneType.None, true);
                MaxStimulusLevelIpsiSteady = device.GetMaxStimulusLevel(ContraPhoneType.None, false);

                if (_contraPhone == ContraPhoneType.TDH39)
                {
                    MaxStimulusLevelContra = device.GetMaxStimulusLevel(ContraPhoneType.TDH39, true);
                }
                else if (_contraPhone == ContraPhoneType.HDA200)
                {
                    MaxStimulusLevelContra = device.GetMaxStimulusLevel(ContraPhoneType.HDA200, true);
                }
                else
                {
                    MaxStimulusLevelContra = defaultMaxStimulusLevels;
                }
            }
            else
            {
                MaxStimulusLevelIpsiPulsed = defaultMaxStimulusLevels;
                MaxStimulusLevelContra = defaultMaxStimulusLevels;
                MaxStimulusLevelIpsiSteady = defaultMaxStimulusLevelsSteady;
            }
        }
    }

}
