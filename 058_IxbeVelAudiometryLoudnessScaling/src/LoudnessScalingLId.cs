/*
 * Typed aggregate identifier wrapping a Guid, which is either supplied by the caller or freshly
 * generated.
 */
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.LoudnessScalingModel.Interface
{
    public class LoudnessScalingLId : AggregateId
    {
        public LoudnessScalingLId() : this(Guid.NewGuid())
        {
        }

        public LoudnessScalingLId(Guid id) : base(id)
        {
        }

        /// <summary>
        /// Same as the parameterless constructor: each call gets a new random Guid.
        /// </summary>
        public static LoudnessScalingLId CreateId()
        {
            return new LoudnessScalingLId();
        }
    }

}
