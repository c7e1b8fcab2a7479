/*
 * Event with no data beyond the ReflexId passed to its base, so the type alone is the message.
 */
using System;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    public class ReflexResetEvent : EventBase<ReflexId>
    {
        [Obsolete]
        public ReflexResetEvent()
        {
        }

        public ReflexResetEvent(ReflexId id)
            : base(id)
        {
        }
    }
}
