using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.ReurModel.Interface
{
    /// <summary>
    /// The Reur tests of one ear, a global singleton; versions are keyed by DateTime.
    /// </summary>
    public interface IReurRepository<TModelId> : IGlobalSingletonDependency,
        IModelRepository<TModelId, DateTime, IReurCmdModel<TModelId>, IReurReadModel<TModelId>>,
        IModelRepository<TModelId, DateTime, IReurReadModel<TModelId>>
        where TModelId : AggregateId
    {
        /// <summary>
        /// The read model of the most recent test, or null when there is none.
        /// </summary>
        IReurReadModel<TModelId> GetLatest();
    }
}
