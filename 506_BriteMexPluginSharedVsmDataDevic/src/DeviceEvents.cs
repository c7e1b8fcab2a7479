using System;

namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
	/// <summary>
	/// The device values (objects) a device manager reports through DeviceObjectChanged and hands
	/// out by id (VSM 523/526/119/160, REM 481/489/500).
	/// </summary>
	public enum DeviceObjectId
	{
		DeviceInfo,
		PmmDeviceInfo,
		DeviceState,
		BatteryLow,
		ButtonPressed,
		MeasurementButton,
		PmmButtonState,
		MeasurementOnOff,
		PriorityMode,
		MonoProbe,
		RefMicActive,
		SoundPressureRightActive,
		SpeakerCalibrationResult,
		TubeCalibrationResult,
		LoadTubeCalibration,
		EndCalibration,
		PatProgress,
		// the receivers' names of what the senders raise: the speaker calibration wizard's (119) result, the REM
		// process's (500) probe-tube calibration result and probe button press during the parking check
		Vsm_Shared_SetSpeakerCalibrationResult = SpeakerCalibrationResult,
		UpdateTubeCalibration = TubeCalibrationResult,
		PatStarted = MeasurementButton
	}

	/// <summary>A device value changed: its id and its new value.</summary>
	public class DeviceObjectEventArgs : EventArgs
	{
		public DeviceObjectEventArgs(DeviceObjectId deviceObjectId, object deviceObject)
		{
			DeviceObjectId = deviceObjectId;
			DeviceObject = deviceObject;
		}

		public DeviceObjectId DeviceObjectId { get; private set; }

		public object DeviceObject { get; private set; }
	}

	public delegate void DeviceObjectEventHandler(object sender, DeviceObjectEventArgs e);

	/// <summary>The outcome of a connection attempt.</summary>
	public class ConnectEventArgs : EventArgs
	{
		public ConnectEventArgs(bool success)
		{
			Success = success;
		}

		public bool Success { get; private set; }
	}

	public delegate void ConnectedEventHandler(object sender, ConnectEventArgs e);

	/// <summary>The device was disconnected (also unexpectedly).</summary>
	public delegate void DisconnectedEventHandler(object sender, EventArgs e);

	/// <summary>A device error, with the exception that tells it.</summary>
	public class ErrorEventArgs : EventArgs
	{
		public ErrorEventArgs(Exception exception)
		{
			Exception = exception;
		}

		public Exception Exception { get; private set; }

		public override string ToString()
		{
			return Exception != null ? Exception.Message : base.ToString();
		}
	}

	public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);
}
