/*
 * Identifies a minor-tests aggregate by a Guid held in the AggregateId base.
 */
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.MinorTestsModel.Interface
{
    public sealed class MinorTestsId : AggregateId
    {
        public MinorTestsId()
            : this(Guid.NewGuid())
        { }

        public MinorTestsId(Guid id)
            : base(id)
        { }

        /// <summary>
        /// Gives the same result as the parameterless constructor: a new random Guid on each call.
        /// </summary>
        public static MinorTestsId CreateId()
        {
            return new MinorTestsId(Guid.NewGuid());
        }
    }
}
