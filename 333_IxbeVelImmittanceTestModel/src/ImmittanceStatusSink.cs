/*
 * Receives callbacks from an immittance device and turns most of them into commands or events sent
 * through the messenger, so the rest of the application learns of connection changes, errors, live
 * readings, probe and hardware changes and start requests. AssociateDevice must be called first:
 * it binds the sink to the device, and later callbacks such as Connected, StartRequested and
 * Disconnected read that stored device. Live readings are throttled: CurrentValuesChanged only
 * stores the latest reading and signals a background task, which sends the newest stored event and
 * then pauses. Connected either diverts to a firmware upgrade request or error, or pushes the
 * stored ear setting to the device and then announces device info and connected state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Threading;
using System.Threading.Tasks;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.ExternalPort.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.Zodiac.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Utility;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.TestModel
{
    internal class ImmittanceStatusSink : IImmittanceStatusSink
    {
        private readonly IMessenger _messenger;
        private readonly ILogger _logger;
        private readonly DeviceHandlerId _id;
        private readonly ISettingsRepository _msRepo;
        private readonly IExternalPort _externalPort;
        private readonly Stopwatch _lastEventSentStopwatch;

        private IImmittanceDevice _device;
        /// <summary>
        /// Holds only the newest reading; each CurrentValuesChanged call overwrites it, so readings
        /// that arrive between two sends are dropped.
        /// </summary>
        private OnlineValuesChangedEvent _lastOnlineValuesChangedEvent;
        /// <summary>
        /// Set when a throttling task is started and cleared by that task when its loop ends; while
        /// it is true, new readings only signal the running task.
        /// </summary>
        private bool _currentValuesChangedThrottledActive;
        /// <summary>
        /// Created already signalled, so a freshly started task sends its first event without
        /// waiting.
        /// </summary>
        private AutoResetEvent _currentValuesChangedThrottled;

        public ImmittanceStatusSink(DeviceHandlerId id, IMessenger messenger, ILogger logger, ISettingsRepository msRepo, IExternalPort externalPort)
        {
            _id = id;
            _messenger = messenger;
            _logger = logger;
            _msRepo = msRepo;
            _externalPort = externalPort;
            _lastEventSentStopwatch = Stopwatch.StartNew();
        }

        public void AssociateDevice(IImmittanceDevice device)
        {
            _logger.WriteVerbose($"ImmittanceStatusSink.AssociateDevice({device.DeviceInfo.Name})");
            // The previous device has null passed to its SetStatusSink before the new device is
            // bound, so it is released from this sink.
            if (_device is not null)
            {
                _device.SetStatusSink(null);
            }
            _device = device;
            _device.SetStatusSink(this);
        }

        public void Connected()
        {
            _logger.WriteVerbose("ImmittanceStatusSink.Connected()");

            // The following device must have been updated/upgraded, check this, only if no optimized build
            if (_device is IFwUpgradeableDevice upgradeableDevice && !DevelopmentTweaks.ZodiacDevelopmentTweaks && upgradeableDevice.CheckForFirmwareUpdate())
            {
                if (upgradeableDevice.FirmwareUpdateCompatible())
                {
                    var request = new FwUpgradeRequest(UniqueAggregateId<ExternalPortId>.UniqueId, upgradeableDevice);
                    _messenger.Send(request);
                }
                else
                {
                    _messenger.Send(new ErrorEvent(new Exception($"This version of ZalriVio cannot update the firmware v{upgradeableDevice.CurrentFirmwareVersion}")));
                }
                // No ear, device info or connected state is sent in the upgrade or error case.
                return;
            }

            // Update ear setting
            var transactionId = new TransactionId();
            // The ear comes from the stored general settings and is pushed to the device before
            // the connection is announced. The device info and connection commands share one
            // transaction id.
            var settings = (IGeneralMeasurementSettings)_msRepo.GetSettings(GeneralMeasurementSettingModelId.UniqueId);
            _device.SetEar(settings.Ear);

            // Update the device with device info - this also sets us into the ready state
            var deviceUpdatedEvent = new UpdateDeviceInformationCommand(transactionId, _device.DeviceInfo);
            _messenger.Send(deviceUpdatedEvent);

            // SetConnected
            var connectedEvent = new UpdateDeviceConnectionStateCommand(transactionId, true, false);
            _messenger.Send(connectedEvent);
        }

        public void ErrorOccurred(Exception exception, bool stopMeasurement)
        {
            _messenger.Send(new ErrorEvent(exception));
            // The error event is always sent first. A stop command follows only when the caller
            // asks for it.
            if (stopMeasurement)
            {
                var stopMeasurementCommand = new StopMeasurementCommand(new TransactionId(), UniqueAggregateId<MeasurementHandlerId>.UniqueId);
                _messenger.Send(stopMeasurementCommand);
            }
        }

        public void CurrentValuesChanged(Complex admittanceBaseLine, AdmittancePressurePoint admittancePressurePoint, DateTime time)
        {
            // The throttled part is 100ms sleep and 100 ms getting called... i.e. 5 fps.

            _lastOnlineValuesChangedEvent = new OnlineValuesChangedEvent(_id, admittanceBaseLine, admittancePressurePoint, time);

            // This branch runs on the first reading or after the previous task has ended: it sets
            // the flag, creates the signal and starts a new task. Otherwise the running task is
            // only signalled.
            if (_currentValuesChangedThrottledActive == false)
            {
                _currentValuesChangedThrottledActive = true;
                _currentValuesChangedThrottled = new AutoResetEvent(true);
                var t = new Task(CurrentValuesChangedThrottled);
                t.Start();
            }
            else
            {
                _currentValuesChangedThrottled.Set();
            }
        }

        private void CurrentValuesChangedThrottled()
        {
            // 50 ms = 20 fps
            // 100 ms = 10 fps
            // 200 ms = 5 fps
            while (_currentValuesChangedThrottled.WaitOne(100))
            {
                // Reading the field once lets the null check and the send use the same object,
                // even if a new reading replaces the field meanwhile.
                var localOnlineValuesChangedEvent = _lastOnlineValuesChangedEvent; //<-copy, the object was not always consistent at the bottom when reassigemd 
                if (localOnlineValuesChangedEvent != null)
                {
                    _messenger.Send(localOnlineValuesChangedEvent);
                }
                Thread.Sleep(100);
            }
            // The flag is cleared only after the loop exits, so the next reading starts a fresh
            // task.
            _currentValuesChangedThrottledActive = false;
        }

        public void ActiveMeasurementTypeChanged(MeasurementType measurementType)
        {
            var @event = new ActiveMeasurementTypeChangedEvent(measurementType);
            _messenger.Send(@event);
        }

        public void ProbeStatusChanged(ProbeStatus probeStatus)
        {
            _messenger.Send(new ProbeStatusChangedEvent(_id, probeStatus));
        }

        [ExcludeFromCodeCoverage]
        public void EarChanged(Ear ear)
        {
            var transactionId = new TransactionId();
            // The ear reported by the device is written back into the general settings as a
            // single-entry update.
            var settings = new Dictionary<GeneralMeasurementSettingId, object> { { GeneralMeasurementSettingId.Ear, ear } };
            var setSettingsCommand = new SetGeneralMeasurementSettingsCommand(transactionId, settings);
            _messenger.Send(setSettingsCommand);
        }

        public void StartRequested()
        {
            _logger.WriteVerbose("ImmittanceStatusSink.StartRequested()");
            var settings = (IGeneralMeasurementSettings)_msRepo.GetSettings(GeneralMeasurementSettingModelId.UniqueId);
            var doShoulderBox = false;

            if (_device is IZodiacDevice zodiacDevice)
            {
                // The shoulder box start is true only if all four hold: the diagnostic probe is
                // available, the contralateral probe is active, the measurement type is not
                // Immittance, and the setting is enabled. Devices that are not Zodiac devices
                // always start with false.
                doShoulderBox = ((IImmittanceDevice)zodiacDevice).HardwareInfo.DiagnosticProbeAvailable &&
                    zodiacDevice.ActiveProbe == ProbeType.Contralateral &&
                    zodiacDevice.MeasurementType != MeasurementType.Immittance &&
                    settings.StartSequenceFromShoulderBox;
            }

            var startMeasurementCommand = new StartMeasurementCommand(new TransactionId(), UniqueAggregateId<MeasurementHandlerId>.UniqueId, doShoulderBox);
            _messenger.Send(startMeasurementCommand);
        }

        [ExcludeFromCodeCoverage]
        public void Wakeup()
        {
            _externalPort.ActivateTympScreening();
        }

        public void Disconnected()
        {
            // This reads _device, so AssociateDevice must have been called before a disconnect is
            // reported.
            _logger.WriteVerbose($"ImmittanceStatusSink.Disconnected() {_device.DeviceInfo.Name}");
            var deviceStatusEvent = new UpdateDeviceConnectionStateCommand(new TransactionId(), false, false);
            _messenger.Send(deviceStatusEvent);
        }

        public void Connecting()
        {
            _logger.WriteVerbose("ImmittanceStatusSink.Connecting()");
            var deviceStatusEvent = new UpdateDeviceConnectionStateCommand(new TransactionId(), false, true);
            _messenger.Send(deviceStatusEvent);
        }

        public void HardwareInfoChanged(HardwareInfo hardwareInfo)
        {
            var hardwareInfoEvent = new UpdateHardwareInfoCommand(hardwareInfo);
            _messenger.Send(hardwareInfoEvent);
            // The hardware info command is always sent. When no contra phone is available, the
            // reflex stimulus outputs are also switched off.
            if (hardwareInfo.ContraPhoneAvailable == false)
            {
                TurnOffContra();
            }
        }

        public void DeviceInfoChanged(DeviceInfo deviceInfo)
        {
            var newEvent = new UpdateDeviceInformationCommand(new TransactionId(), deviceInfo);
            _messenger.Send(newEvent);
        }

        private void TurnOffContra()
        {
            // One transaction id is shared by the decay and threshold commands, which both set
            // stimulus output to Off.
            var transactionId = new TransactionId();

            var refDecaySettings = new Dictionary<ReflexDecayMeasurementSettingId, object> { { ReflexDecayMeasurementSettingId.DecayStimulusOutput, Immittance.Interface.Reflex.StimulusOutput.Off } };
            var setRefDecaySettingsCommand = new SetReflexDecayMeasurementSettingsCommand(transactionId, refDecaySettings);
            _messenger.Send(setRefDecaySettingsCommand);

            var refThrSettings = new Dictionary<ReflexThresholdMeasurementSettingId, object> { { ReflexThresholdMeasurementSettingId.ThrStimulusOutput, Immittance.Interface.Reflex.StimulusOutput.Off } };
            var setRefThrSettingsCommand = new SetReflexThresholdMeasurementSettingsCommand(transactionId, refThrSettings);
            _messenger.Send(setRefThrSettingsCommand);
        }

        public void FirmwareUpgradeIsNeeded()
        {
            var device = _device as IFwUpgradeableDevice;
            // Devices without upgrade support get no request and no error event.
            if (device != null)
            {
                var request = new FwUpgradeRequest(UniqueAggregateId<ExternalPortId>.UniqueId, device);
                _messenger.Send(request);
            }
        }

        public void MeasurementAborted()
        {
            _messenger.Send(new MeasurementAbortedEvent());
        }
    }
}
