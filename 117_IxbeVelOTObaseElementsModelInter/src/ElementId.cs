/*
 * Typed aggregate key for elements, wrapping a Guid through the AggregateId base and marked as a
 * data contract.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;
using System.Runtime.Serialization;

namespace IxbeVel.OTObaseElements.Model.Interface
{
    [DataContract]
    public class ElementId : AggregateId
    {
        public ElementId(Guid id) : base(id) { }

        public static ElementId CreateId()
        {
            return new ElementId(Guid.NewGuid());
        }
    }
}
