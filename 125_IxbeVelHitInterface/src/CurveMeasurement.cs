/*
 * Holds one curve measurement: the signal level and frequency, a gain flag, and its points.
 * Setters are private, so only the constructor or deserialization sets them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxbeVel.Hit.Interface
{
	[DataContract]
	public class CurveMeasurement
	{
		[DataMember]
		public double SignalLevel { get; private set; }

		[DataMember]
		public double SignalFrequency { get; private set; }

		[DataMember]
		public bool IsGainMeasurement { get; private set; }

		[DataMember]
		public IEnumerable<MeasurementPoint> Curve { get; private set; }

		public CurveMeasurement(double signalLevel, double signalFrequency, bool isGainMeasurement, IEnumerable<MeasurementPoint> curve)
		{
			SignalLevel = signalLevel;
			SignalFrequency = signalFrequency;
			IsGainMeasurement = isGainMeasurement;
			// Stores the caller's sequence itself, so a lazy or later-changed enumerable shows
			// through Curve.
			Curve = curve;
		}
	}
}
