/*
 * Event with no data beyond the ReflexId handed to its base.
 */
using System;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
	public class ReflexUpdateGroupIdDataEvent: EventBase<ReflexId>
	{
		[Obsolete]
		public ReflexUpdateGroupIdDataEvent()
		{
		}

		public ReflexUpdateGroupIdDataEvent(ReflexId id):base(id)
		{
		}
	}
}
