/*
 * Serializable event with the results of one finished reflex curve: test id, reflex type, complex
 * deflection and baseline, threshold status, half-deflection time and two flags. Its result fields
 * have the same shape as the arguments of ReflexTest.UpdateOnCompletion in this document.
 */
using System;
using System.Numerics;
using System.Runtime.Serialization;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
	[DataContract]
	public sealed class ReflexCurveCompletedEvent : EventBase<ReflexId>
	{
		/// <summary>
		/// The parameters come in a different order from the assignments below, but each one goes
		/// to its own property.
		/// </summary>
		public ReflexCurveCompletedEvent(
			ReflexId id,
			int testId,
			ReflexType reflexType,
			Complex deflection,
			bool lastCurveInGroup,
			ThresholdStatus thresholdStatus,
			Complex baseline,
			double halfDeflectionTime,
			bool verificationNeeded) : base(id)
		{
			Deflection = deflection;
			LastCurveInGroup = lastCurveInGroup;
			ThresholdStatus = thresholdStatus;
			Baseline = baseline;
			ReflexType = reflexType;
			TestId = testId;
			HalfDeflectionTime = halfDeflectionTime;
			VerificationNeeded = verificationNeeded;
		}

		/// <summary>
		/// Leaves every property at its default: Complex values at zero, numbers at zero and
		/// booleans false.
		/// </summary>
		[Obsolete]
		public ReflexCurveCompletedEvent()
		{
		}

		[DataMember]
		public Complex Baseline 
		{ 
			get;
			private set;
		}

		[DataMember]
		public Complex Deflection
		{
			get;
			private set;
		}

		[DataMember]
		public bool LastCurveInGroup
		{
			get;
			private set;
		}

		[DataMember]
		public ThresholdStatus ThresholdStatus
		{
			get;
			private set;
		}

		[DataMember]
		public ReflexType ReflexType
		{
			get;
			private set;
		}

		[DataMember]
		public int TestId
		{
			get;
			private set;
		}

		[DataMember]
		public double HalfDeflectionTime
		{
			get;
			private set;
		}

		/// <summary>
		/// When true, ReflexTest.UpdateOnCompletion sets ThresholdStatus to NoStatus and keeps the
		/// passed status only in ThresholdStatusDuringMeasurement.
		/// </summary>
		[DataMember]
		public bool VerificationNeeded
		{
			get;
			private set;
		}
	}
}
