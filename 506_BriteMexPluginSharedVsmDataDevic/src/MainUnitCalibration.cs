using System;

namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
	/// <summary>
	/// Main unit calibration values.
	/// </summary>
	public class MainUnitCalibration
	{
		private DateTime calibrationDate;
		private string calibrationId;

		/// <summary>
		/// A new instance carries the current time and the id "Default" until the device values are
		/// loaded.
		/// </summary>
		public MainUnitCalibration()
		{
			calibrationDate = DateTime.Now;
			calibrationId = "Default";
		}

		/// <summary>
		/// Calibration date stored in VSM Vector.
		/// </summary>
		public DateTime CalibrationDate
		{
			get { return calibrationDate; }
			set { calibrationDate = value; }
		}

		/// <summary>
		/// Calibration identifier. Used when storing and loading calibration files.
		/// </summary>
		public string CalibrationId 
		{
			get { return calibrationId; }
			set { calibrationId = value; }
		}

		/// <summary>
		/// Calibration password.
		/// </summary>
		public int Password;

		/// <summary>
		/// Left ear probe microphone DC offsets.
		/// </summary>
		public int[] LeftProbeOffset = new int[4];

		/// <summary>
		/// Left ear reference microphone DC offsets.
		/// </summary>
		public int[] LeftRefOffset = new int[4];

		/// <summary>
		/// Right ear probe microphone DC offsets.
		/// </summary>
		public int[] RightProbeOffset = new int[4];

		/// <summary>
		/// Right ear reference microphone DC offsets.
		/// </summary>
		public int[] RightRefOffset = new int[4];
	}
}
