/*
 * One curve point: an integer frequency with its input and output levels; CurveMeasurement.Curve
 * holds these points.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Hit.Interface
{
	[DataContract]
	public struct MeasurementPoint
	{
		public MeasurementPoint(int frequency, double input, double output)
		{
			Frequency = frequency;
			Input = input;
			Output = output;
		}

		[DataMember]
		public int Frequency { get; private set; }

		[DataMember]
		public double Input { get; private set; }

		[DataMember]
		public double Output { get; private set; }
	}
}
