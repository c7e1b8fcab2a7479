/*
 * Identifies an aggregate by a module id plus an ear side, serializing the side as a data member.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;
using System.Runtime.Serialization;

namespace IxbeVel.VideoOtoscopy.Interface
{
    [DataContract]
    public class ModelIdWithEarSide : AggregateId
    {
        public ModelIdWithEarSide(Guid moduleId, Ear earSide) : base(moduleId)
        {
            this.EarSide = earSide;
        }

        [DataMember]
        public Ear EarSide { get; private set; }
    }
}
