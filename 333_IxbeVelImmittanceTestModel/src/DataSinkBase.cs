/*
 * Holds what derived data sinks share: the aggregate id, messenger and logger passed in at
 * construction, plus device name, serial number and data level, which stay unset until
 * SetHardwareInfo runs.
 */
using IxbeVel.Immittance.TestModel.Interface;
using NorsaVel.FeatureLicense.Util;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.TestModel
{
	internal class DataSinkBase
	{
		protected readonly AggregateId _id;
		protected readonly IMessenger _messenger;
		protected readonly ILogger _logger;

		protected string _deviceString;
		protected string _deviceSerialNo;
		protected int _deviceDataLevel;

		public DataSinkBase(AggregateId id, IMessenger messenger, ILogger logger)
		{
			_id = id;
			_messenger = messenger;
			_logger = logger;
		}

		public void SetHardwareInfo(HardwareInfo info, TestModel.Interface.DeviceInfo devinfo)
		{
			_deviceString = devinfo.Name;
			// The level is 1 when the hardware reports DirectionalMeasurements and 0 otherwise;
			// before this method runs it keeps the int default of 0.
			_deviceDataLevel = info.Capabilities.Contains(Capability.DirectionalMeasurements) ? 1 : 0;
			_deviceSerialNo = devinfo.SerialNumber;
		}
	}
}
