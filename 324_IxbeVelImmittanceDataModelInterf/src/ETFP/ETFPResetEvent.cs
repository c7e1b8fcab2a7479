/*
 * Event with no data beyond the ETFPId passed to its base.
 */
using System;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.ETFP
{
	public class ETFPResetEvent: EventBase<ETFPId>
	{
        [Obsolete]
		public ETFPResetEvent()
		{
		}

		public ETFPResetEvent(ETFPId id) : base(id)
		{
		}
	}
}
