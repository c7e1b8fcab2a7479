/*
 * Event with no payload beyond the ETFPId given to its base; the type alone carries the meaning.
 */
using System;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.ETFP
{
	public class ETFPEarSwappedEvent: EventBase<ETFPId>
	{
		[Obsolete]
		public ETFPEarSwappedEvent()
		{
        }

        public ETFPEarSwappedEvent(ETFPId id) : base(id)
		{
		}
	}
}
