/*
 * Identifies an ablb aggregate by a Guid, building on the shared AggregateId base type and marked
 * as a data contract.
 */
using System;
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.AblbModel.Interface
{
    [DataContractAttribute]
    public sealed class AblbId : global::ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.AggregateId
    {

        /// <summary>
        /// Each call draws a new Guid, so ids created this way are distinct in practice.
        /// </summary>
        public AblbId() : base(Guid.NewGuid())
        {
           
        }

        public AblbId(Guid id)
            : base(id)
        {
        }

        public static AblbId CreateId()
        {
            return new AblbId();
        }
    }
}
