/*
 * Read-side model of one REUR test, keyed by an aggregate id and a DateTime; all of its behaviour
 * comes from the ReadModel base.
 */
using System;
using NorsaVel.DataModel;
using IxbeVel.Pmm.ReurModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.ReurModel
{
    public class ReurReadModel<TId> : ReadModel<TId, DateTime, ReurTest>, IReurReadModel<TId>
        where TId : AggregateId
    {
        public ReurReadModel(TId id) : base(id)
        {
        }
    }
}
