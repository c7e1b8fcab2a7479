/*
 * Aggregate identifier for an external port.
 */
using System;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.ExternalPort.Interface
{
    public sealed class ExternalPortId : UniqueAggregateId<ExternalPortId> 
    {
        /// <summary>
        /// Each instance is built on a fresh Guid.NewGuid() value, so separately created ids do not
        /// collide in practice.
        /// </summary>
        public ExternalPortId()
            :base(Guid.NewGuid())
        {
        }
    }
}
