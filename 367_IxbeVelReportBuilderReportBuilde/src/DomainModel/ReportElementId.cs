/*
 * Serializable identifier for report elements, built on AggregateId. It can be created empty or
 * from an existing Guid.
 */
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    [Serializable]
    public class ReportElementId : AggregateId
    {
        public ReportElementId()
        {
            
        }

        public ReportElementId(Guid internalId) : base(internalId)
        {
        }
    }
}
