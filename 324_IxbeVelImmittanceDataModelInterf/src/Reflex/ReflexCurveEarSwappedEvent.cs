/*
 * Serializable event identifying one reflex curve by ReflexId, test id and reflex type through its
 * base; the type itself is the message.
 */
using System;
using System.Runtime.Serialization;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
	[DataContract]
	public class ReflexCurveEarSwappedEvent : ChangeReflexCurveBaseEvent
	{
		[Obsolete]
		public ReflexCurveEarSwappedEvent()
		{
		}

		public ReflexCurveEarSwappedEvent(ReflexId id, int testId, ReflexType reflextype)
			: base(id, testId, reflextype) { }
	}
}
