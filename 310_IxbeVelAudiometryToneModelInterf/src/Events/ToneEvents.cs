/*
 * Domain events of the tone aggregate. Each passes the aggregate id to the base class and carries
 * one payload: a stored measurement, the chosen device or the test reliability.
 */
using System.Runtime.Serialization;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Tests;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.ToneModel.Interface.Events
{
	[DataContract]
	public class MeasurementStoredEvent : EventBase<ToneId>
	{
		public MeasurementStoredEvent(ToneId aggregateId, ToneTest measurement) : base(aggregateId)
		{
			Measurement = measurement;
		}

		/// <summary>
		/// The setter is private, but the DataMember attribute lets the data contract serializer
		/// fill it when the event is read back.
		/// </summary>
		[DataMember]
		public ToneTest Measurement { get; private set; }
	}

	[DataContract]
	public class DeviceChosenEvent : EventBase<ToneId>
	{
		public DeviceChosenEvent(ToneId aggregateId, AudiometricDevice device) : base(aggregateId)
		{
			Device = device;
		}

		[DataMember]
		public AudiometricDevice Device { get; private set; }
	}

	[DataContract]
	public class TestReliabilitySetEvent : EventBase<ToneId>
	{
		public TestReliabilitySetEvent(ToneId aggregateId, Reliability testReliability) : base(aggregateId)
		{
			TestReliability = testReliability;
		}

		[DataMember]
		public Reliability TestReliability { get; private set; }
	}
}
