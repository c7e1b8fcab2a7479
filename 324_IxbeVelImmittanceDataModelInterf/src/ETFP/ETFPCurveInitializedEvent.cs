/*
 * Serializable event recording the settings an ETFP curve starts with: test base data, sweep speed
 * and direction, and positive and negative pressure values. The full constructor sets every value
 * once, and afterwards they can only be read.
 */
using System;
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.ETFP
{
	[DataContract]
	public class ETFPCurveInitializedEvent : IxbeVel.Immittance.Interface.EventBase<ETFPId> 
	{
		/// <summary>
		/// Leaves every property at its default: null BaseData, zero for the numbers and the zero
		/// value of SweepDirection.
		/// </summary>
		[Obsolete]
		public ETFPCurveInitializedEvent()
		{
		}

		[DataMember]
		public TestBaseData BaseData { get; private set; }

		[DataMember]
		public int SweepSpeed { get; private set; }

		[DataMember]
		public SweepDirection SweepDirection { get; private set; }

		[DataMember]
		public double PositivePressure { get; private set; }

		[DataMember]
		public double NegativePressure { get; private set; }

		/// <summary>
		/// Takes every value as given, with no range or null checks.
		/// </summary>
		public ETFPCurveInitializedEvent(
			ETFPId id, 
			TestBaseData basedata, 
			int sweepSpeed,
		    SweepDirection sweepDirection, 
			double positivePressure,
			double negativePressure) : base(id)
		{
			BaseData = basedata;
			SweepSpeed = sweepSpeed;
			SweepDirection = sweepDirection;
			PositivePressure = positivePressure;
			NegativePressure = negativePressure;
		}
	}
}
