/*
 * Event that identifies a reflex curve by ReflexId, test id and reflex type through
 * ChangeReflexCurveBaseEvent and adds no data of its own.
 */
using System;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using System.Numerics;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
	public sealed class ReflexCurveDeleteEvent : ChangeReflexCurveBaseEvent
	{
		[Obsolete]
		public ReflexCurveDeleteEvent()
		{
		}

		public ReflexCurveDeleteEvent(ReflexId id, int testId, ReflexType reflextype)
			: base(id, testId, reflextype) { }
	}
}
