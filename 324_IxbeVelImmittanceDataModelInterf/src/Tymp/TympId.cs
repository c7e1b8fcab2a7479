/*
 * Aggregate id for tymp curves, created with a new random Guid.
 */
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    public sealed class TympId : AggregateId
    {
        public TympId()
            : base(Guid.NewGuid())
        {
        }

        /// <summary>
        /// Formats the Guid wrapped in braces behind a TympId label.
        /// </summary>
        public override string ToString()
        {
            string id = Id.ToString();
            return "{TympId: " + id + "}";
        }
    }
}
