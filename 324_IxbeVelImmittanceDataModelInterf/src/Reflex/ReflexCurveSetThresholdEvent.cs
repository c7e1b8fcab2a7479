/*
 * Serializable event carrying a ThresholdStatus for one reflex curve named through its base.
 */
using System;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using System.Numerics;
using System.Runtime.Serialization;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
	[DataContract]
	public sealed class ReflexCurveSetThresholdEvent : ChangeReflexCurveBaseEvent
	{
		[Obsolete]
		public ReflexCurveSetThresholdEvent()
		{
		}

		/// <summary>
		/// Holds the thresholdStatus constructor argument, under a different name from the
		/// command's ThresholdStatus property.
		/// </summary>
		[DataMember]
		public ThresholdStatus ReflexStatus
		{
			get;
			private set;
		}

		public ReflexCurveSetThresholdEvent(ReflexId id, int testId, ReflexType reflextype, ThresholdStatus thresholdStatus)
			: base(id, testId, reflextype) 
		{
			ReflexStatus = thresholdStatus;
		}
	}
}
