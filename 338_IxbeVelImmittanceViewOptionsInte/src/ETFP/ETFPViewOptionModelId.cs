/*
 * Fixed-GUID id for the ETFP settings model. Lazy creates the single instance on the first
 * UniqueId read, and the private constructor blocks any other instance.
 */
using System;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.ViewOptions.Interface.ETFP
{
    public class ETFPViewOptionModelId : SettingsModelId
    {
        private ETFPViewOptionModelId()
            : base(new Guid("DA24C133-4329-411C-A9EE-8DF57E20DAE1"))
        {
        }

        public static ETFPViewOptionModelId UniqueId
        {
            get { return TheId.Value; }
        }

        private static readonly Lazy<ETFPViewOptionModelId> TheId = new Lazy<ETFPViewOptionModelId>(() => new ETFPViewOptionModelId());
    }
}
