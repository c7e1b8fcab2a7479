/*
 * Holds one curve record: a comment, its MeasurementSetup, its MeatalResponse and a timestamp. The
 * constructor sets all four, and each is serialized as a data contract member.
 */
using System;
using System.Runtime.Serialization;

namespace IxbeVel.Oae.Interface
{
	[DataContract]
	public class Curve
	{
		/// <summary>
		/// Arguments are stored as given, with no null or range checks.
		/// </summary>
		public Curve(string comment, MeasurementSetup measurementSetup, MeatalResponse meatalResponse,
			DateTime timestamp)
		{
			Comment = comment;
			MeasurementSetup = measurementSetup;
			MeatalResponse = meatalResponse;
			Timestamp = timestamp;
		}

		[DataMember]
		public string Comment { get; private set; }

		[DataMember]
		public MeasurementSetup MeasurementSetup { get; private set; }

		[DataMember]
		public MeatalResponse MeatalResponse { get; private set; }

		[DataMember]
		public DateTime Timestamp { get; private set; }
	}
}
