using System.Xml.Serialization;

namespace BriteMex.Immitance.Session
{
	/// <summary>
	/// The measurement condition before measurements are taken.
	/// </summary>
	public struct TImpMeasCond
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="val">TImpMeasCond structure.</param>
		public TImpMeasCond(ODSImpDef.TImpMeasCond val)
		{
			// These are copied without an undefined check, so undefined components are written as
			// -32767.
			CanalVol = new TCompliance(val.CanalVol);
			ThresholdDetectionLevel = new TCompliance(val.ThresholdDetectionLevel);
			SignalLevel = val.SignalLevel;
			SignalType = (TSignalType)val.SignalType;
			SignalOutput = (TSignalOutput)val.SignalOutput;
			// The frequency is only meaningful for pure-tone stimuli, so for any other signal type
			// it is left out even when the native field holds a value.
			_Frequency = SignalType == TSignalType.PureTone ? MagicNumber.GetValue(val.Frequency) : null;
			Pressure = val.Pressure;
			ProbeFreq = val.ProbeFreq;
			// As with the other enum casts here, values with no matching member are not caught
			// until XML serialization.
			TestType = (TRflxTestType)val.TestType;
			PreTime = val.PreTime;
			StimTime = val.StimTime;
			PostTime = val.PostTime;
			StartLevel = val.StartLevel;
			MaxLevel = val.MaxLevel;
			IncrementLevel = val.IncrementLevel;
		}

		/// <summary>
		/// Ear canal volume whichs is basis of calibrated deflection.
		/// </summary>
		public TCompliance CanalVol;
		
		/// <summary>
		/// Threshold is computed from baseline, using this sensitivity.
		/// </summary>
		public TCompliance ThresholdDetectionLevel;

		/// <summary>
		/// Stimulus Sound level
		/// </summary>
		[XmlAttribute]
		public System.Int16 SignalLevel;
		
		/// <summary>
		/// Kind of sound stimuli: Pure tone or Broadband Noise
		/// </summary>
		[XmlAttribute]
		public TSignalType SignalType;
		
		/// <summary>
		/// Part of the headphone where the sound is output: Earpiece or All.
		/// </summary>
		[XmlAttribute]
		public TSignalOutput SignalOutput;

		/// <summary>
		/// Used pure tones for stimulation.
		/// </summary>
		private System.Int16[] _Frequency;
		
		/// <summary>
		/// Used pure tones for stimulation.
		/// </summary>
		[XmlAttribute]
		public System.Int16[] Frequency
		{
			get { return _Frequency; }
			set 
			{
				// Only a single stimulus frequency is kept per reflex measurement condition.
				if (value != null && value.Length > 1) throw new System.ArgumentOutOfRangeException();
				_Frequency = value;
			}
		}
			
		/// <summary>
		/// Pressure that is applied while measuring in DaPa
		/// </summary>
		[XmlAttribute]
		public System.Int16 Pressure;
		
		/// <summary>
		/// Frequency of the probe response in Hz
		/// </summary>
		[XmlAttribute]
		public System.Int16 ProbeFreq;
		
		/// <summary>
		/// Defines Autoettect-, Stapedial-, or MMC-Reflex measuring mode.
		/// </summary>
		[XmlAttribute]
		public TRflxTestType TestType;
		
		/// <summary>
		/// Time before reflex stimulus in ms
		/// </summary>
		[XmlAttribute]
		public System.Int16 PreTime;
		
		/// <summary>
		/// Duration of stimulus in ms
		/// </summary>
		[XmlAttribute]
		public System.Int16 StimTime;
		
		/// <summary>
		/// Time after the end of the stimulus - recording stops after this time in ms
		/// </summary>
		[XmlAttribute]
		public System.Int16 PostTime;
		
		/// <summary>
		/// This is the intensity of the first reflex stimulus in dB HL
		/// </summary>
		[XmlAttribute]
		public System.Int16 StartLevel;
		
		/// <summary>
		/// The maximum level that is allowed to be reached if no reflex has been measured in dB HL
		/// </summary>
		[XmlAttribute]
		public System.Int16 MaxLevel;
		
		/// <summary>
		/// The value by which the Reflex Level is increased until a Reflex is detected or until the Max. Level is reached, in dB.
		/// </summary>
		[XmlAttribute]
		public System.Int16 IncrementLevel;

	} //end struct TImpMeasCond
}
