namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
	/// <summary>
	/// Test stimulus parameters.
	/// </summary>
	public class TestStimulusSetup
	{
		private EarStates side;
		private int outputAttenuator;
		private StimulusType stimulusType;
		private int frequency;

		public TestStimulusSetup()
		{
			side = EarStates.Both;
			// 47 steps of 1.5 dB is 70.5 dB of attenuation by default.
			outputAttenuator = 47;
			// Defaults to a 10000 sinus played to both ears.
			frequency = 10000;
			stimulusType = StimulusType.Sinus;
		}

		/// <summary>
		/// Side where to play the stimulus.
		/// </summary>
		public EarStates Side
		{
			get { return side; }
			set { side = value; }
		}

		/// <summary>
		/// Stimulus level attenuation in steps of 1.5 dB.
		/// </summary>
		public int OutputAttenuator
		{
			get { return outputAttenuator; }
			set { outputAttenuator = value; }
		}

		/// <summary>
		/// Stimulus type (currently only sinus is supported).
		/// </summary>
		public StimulusType StimulusType
		{
			get { return stimulusType; }
			set { stimulusType = value; }
		}

		/// <summary>
		/// Stimulus frequency (zero for no frequency).
		/// </summary>
		public int Frequency
		{
			get { return frequency; }
			set { frequency = value; }
		}
	}
}
