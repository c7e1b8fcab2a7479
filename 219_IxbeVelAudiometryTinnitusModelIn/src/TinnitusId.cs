/*
 * Identifies a tinnitus aggregate by a Guid, which is passed to the AggregateId base.
 */
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.TinnitusModel.Interface
{
    public class TinnitusId : AggregateId
    {
        /// <summary>
        /// Each parameterless construction gets a fresh random Guid, as CreateId does.
        /// </summary>
        public TinnitusId()
            : this(Guid.NewGuid())
        {
        }
        public TinnitusId(Guid id)
            : base(id)
        {
        }
        public static TinnitusId CreateId()
        {
            return new TinnitusId(Guid.NewGuid());
        }
    }
}
