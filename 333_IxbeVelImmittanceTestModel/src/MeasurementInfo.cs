/*
 * Pairs a list of device settings with the device type they are for. The single-setting
 * constructor wraps its setting in a new one-item list. The list is handed out as is, so readers
 * share it.
 */
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using System.Collections.Generic;

namespace IxbeVel.Immittance.TestModel
{
	public sealed class MeasurementInfo
	{
		readonly List<IDeviceSettings> _settings;
		readonly ImmittanceDeviceTypeEnum _deviceType;

		internal MeasurementInfo(List<IDeviceSettings> settings, ImmittanceDeviceTypeEnum deviceType)
		{
			_settings = settings;
			_deviceType = deviceType;
		}

		internal MeasurementInfo(IDeviceSettings setting, ImmittanceDeviceTypeEnum deviceType)
			: this(new List<IDeviceSettings>() { setting }, deviceType)
		{
		}

		internal List<IDeviceSettings> Settings { get { return _settings; } }

		internal ImmittanceDeviceTypeEnum DeviceType { get { return _deviceType; } }
	}
}
