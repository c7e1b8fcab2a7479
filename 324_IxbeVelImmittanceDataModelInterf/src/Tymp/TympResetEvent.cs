/*
 * Event signalling a tymp reset, carrying only the TympId.
 */
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    public class TympResetEvent : EventBase<TympId>
    {
        public TympResetEvent(TympId id) : base(id)
        {
        }
    }
}
