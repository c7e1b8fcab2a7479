using System;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
	/// <summary>
	/// Portable speech calibration of one output channel: state, time and the offsets (dB) found
	/// for speech and for speech weighted noise.
	/// </summary>
	public class ChannelCalibration
	{
		public PortableChannelCalibrationState CalibrationState { get; set; }

		public DateTime CalibrationTimeStamp { get; set; }

		public double SpeechCalibrationOffset { get; set; }

		public double SpeechWeightedNoiseCalibrationOffset { get; set; }

		/// <summary>Back to the uncalibrated state.</summary>
		public void Initialize()
		{
			CalibrationState = PortableChannelCalibrationState.Undefined;
			CalibrationTimeStamp = default(DateTime);
			SpeechCalibrationOffset = 0;
			SpeechWeightedNoiseCalibrationOffset = 0;
		}

		/// <summary>Takes over the state, time and offsets of another calibration (this instance stays the same object).</summary>
		public void Initialize(ChannelCalibration other)
		{
			CalibrationState = other.CalibrationState;
			CalibrationTimeStamp = other.CalibrationTimeStamp;
			SpeechCalibrationOffset = other.SpeechCalibrationOffset;
			SpeechWeightedNoiseCalibrationOffset = other.SpeechWeightedNoiseCalibrationOffset;
		}

		public override bool Equals(object obj)
		{
			var other = obj as ChannelCalibration;
			return other != null && other.CalibrationState == CalibrationState && other.CalibrationTimeStamp == CalibrationTimeStamp
				&& other.SpeechCalibrationOffset.Equals(SpeechCalibrationOffset) && other.SpeechWeightedNoiseCalibrationOffset.Equals(SpeechWeightedNoiseCalibrationOffset);
		}

		public override int GetHashCode()
		{
			return CalibrationTimeStamp.GetHashCode();
		}
	}
}
