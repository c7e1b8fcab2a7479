/*
 * Aggregate id where each new instance gets a freshly generated random Guid.
 */
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Interface
{
    public sealed class DataModelsId : AggregateId
    {
        public DataModelsId()
            : base(Guid.NewGuid())
        {
        }
    }
}
