/*
 * Serializable event with the starting setup of a reflex curve: base test data, immutable
 * measurement conditions and a sequence flag.
 */
using System;
using System.Runtime.Serialization;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
	[DataContract]
	public sealed class ReflexCurveInitializedEvent : EventBase<ReflexId>
	{
		[Obsolete]
		public ReflexCurveInitializedEvent()
		{
		}

		/// <summary>
		/// isSequence is false when the argument is omitted.
		/// </summary>
		public ReflexCurveInitializedEvent(
			ReflexId id,			
			TestBaseData basedata,
			ImmutableReflexMeasCond reflexMeasCond,
			bool isSequence = false): base(id)
		{
			ReflexMeasCond = reflexMeasCond;
			BaseData = basedata;
			IsSequence = isSequence;
		}

		[DataMember]
		public bool IsSequence { get; private set; }

		[DataMember]
		public ImmutableReflexMeasCond ReflexMeasCond { get; private set; }

		[DataMember]
		public TestBaseData BaseData
		{
			get;
			private set;
		}

		/// <summary>
		/// Read through BaseData, so BaseData must be set; after the parameterless constructor this
		/// getter throws NullReferenceException.
		/// </summary>
		[DataMember]
		public Ear Ear
		{
			get
			{
				return BaseData.Ear;
			}
		}

		/// <summary>
		/// Not a DataMember; it is derived on each read from ReflexMeasCond, which must not be
		/// null.
		/// </summary>
		public ReflexType ReflexType
		{
			get
			{
				return ReflexMeasCond.ReflexType;
			}
		}
	}
}
