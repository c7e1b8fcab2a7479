/*
 * Receives status callbacks from one Zodiac device and turns them into messenger commands. Probe
 * changes send UpdateActiveProbeCommand and, for the tymp probe, activate tymp screening on the
 * external port. Controllability changes send UpdateControllableCommand and, when the device
 * becomes controllable, push the ear from the general measurement settings to the device.
 * AssociateDevice must run first, since it registers this sink with the device and stores the
 * device that ControllableChanged writes to.
 */
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.Zodiac.Interface;
using IxbeVel.Immittance.ExternalPort.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;

namespace IxbeVel.Immittance.TestModel
{	
	/// <summary>An instance of this class is created for every IZodiacDevice. It receives the status updates from file://IZodiacDevice.
	/// </summary>
	internal class ZodiacDeviceStatusSink : IZodiacDeviceStatusSink
	{
		private readonly IMessenger _messenger;
        private readonly ILogger _logger;
        private readonly DeviceHandlerId _id;
        private readonly IExternalPort _externalPort;

		private IZodiacDevice _device;
        private readonly IEventStream<DeviceHandlerId> _stream;
	    private readonly ISettingsRepository _msRepo;

	    public ZodiacDeviceStatusSink(DeviceHandlerId id, IMessenger messenger, ILogger logger, IExternalPort externalPort, ISettingsRepository msRepo , IEventStream<DeviceHandlerId> stream)
	    {
	        _id = id;
	        _messenger = messenger;
	        _logger = logger;
            _msRepo = msRepo;
            _externalPort = externalPort;
	        _stream = stream;
	    }

        #region IZodiacDeviceStatusSink implementation

        public void AssociateDevice(IZodiacDevice device)
        {
            // device must not be null, because its DeviceInfo.Name is read before anything is
            // stored.
            _logger.WriteVerbose("ZodiacDeviceStatusSink.AssociateDevice("+device.DeviceInfo.Name+")");
            _device = device;
            _device.SetZodiacStatusSink(this);
        }

        public void ActiveProbeChanged(ProbeType probe)
        {
            _logger.WriteVerbose("ZodiacDeviceStatusSink.ActiveProbeChanged("+probe+")");
            // Each update gets a new TransactionId.
            _messenger.Send(new IxbeVel.Immittance.DeviceValues.Interface.UpdateActiveProbeCommand(new TransactionId(), probe));
            if (probe == ProbeType.Tymp)
            {
                _externalPort.ActivateTympScreening();
            }
        }

        public void ControllableChanged(bool controllable)
        {
            var h = new IxbeVel.Immittance.DeviceValues.Interface.UpdateControllableCommand(new TransactionId(), controllable);
            _messenger.Send(h);

            // measurement settings need to go to the device too, number of curves is read from settings once device is ready
            // in initial status frames.
            if (controllable)
            {
                // Direct cast, which throws InvalidCastException if the repository returns another
                // type for this id.
                var settings = (IGeneralMeasurementSettings) _msRepo.GetSettings(GeneralMeasurementSettingModelId.UniqueId);
                // Requires AssociateDevice to have set _device; otherwise this throws
                // NullReferenceException.
                _device.SetEar(settings.Ear);
            }
        }
        #endregion
    }
}
