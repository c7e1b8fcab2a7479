/*
 * Identifies a lip-read aggregate by a Guid; the parameterless constructor and CreateId each wrap
 * a newly generated Guid.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;

namespace IxbeVel.Audiometry.LipReadModel.Interface
{
    public class LipReadId : AggregateId
    {
        public LipReadId()
            : this(Guid.NewGuid())
        { }

        public LipReadId(Guid guid)
            : base(guid)
        {
        }

        public static LipReadId CreateId()
        {
            return new LipReadId(Guid.NewGuid());
        }

    }
}
