/*
 * Aggregate identity for ETFP data, created from a fresh random Guid each time, with a tagged text
 * form.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;

namespace IxbeVel.Immittance.DataModel.Interface.ETFP
{
	public sealed class ETFPId : AggregateId
	{
		public ETFPId() : base(Guid.NewGuid())
		{
		}

        public override string ToString()
        {
            var s = Id.ToString();
            // Drops the first and last characters of the Id text and wraps the rest, so "(abc)"
            // becomes "{ETFPId:abc}".
            return "{ETFPId:"+s.Substring(1, s.Length-2)+"}";
        }
    }
}
