namespace BriteMex.Plugin.Aud.Data
{
	using System.Text;
	using BriteMex.Drivers;

	/// <summary>
	/// Command to read the transducer attenuator calibration value.
	/// </summary>
	public class ReadAttenuatorCalibrationValue : AlligatorCommand, IDeviceCommand
	{
		public Attenuators Attenuator
		{
			get;
			set;
		}

		public AttenuatorSteps AttenuatorStep
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the Calibration attenuator offset.
		/// </summary>
		public int CalibrationAttenuatorOffset
		{
			// Indexed by the enum numbers of both properties. They must match the values sent in
			// the last ENHA command.
			get { return TheAlligatorSharedMembers.calibrationAttenuatorOffset[(int)Attenuator, (int)AttenuatorStep]; }
		}

		public override byte[] GetCommand()
		{
			// Example: attenuator 1, step 3 gives "ENHA 1 3;".
			const string headerText = "ENHA";
			return Encoding.ASCII.GetBytes(string.Format(
				"{0} {1} {2};",
				headerText,
				(int)Attenuator,
				(int)AttenuatorStep));
		}
	}
}
