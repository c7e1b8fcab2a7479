/*
 * Declares the contracts of the hearing instrument selection models: a read model, command model
 * access and a repository, all keyed by model id and a DateTime. It also declares left and right
 * repository interfaces and the data store keyed the same way. The repository is marked as a
 * global singleton dependency.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.OTObaseElements.HiSelectionModel.Interface
{
    /// <summary>
    /// Read side of the hearing instrument selection of one ear.
    /// </summary>
    public interface IHiSelectionReadModel<TModelId> : IReadModel<TModelId, DateTime, HiSelectionData>
        where TModelId : AggregateId
    {
    }

    public interface IHiSelectionCmdModel<TModelId> : ICommandModelAccess<TModelId, DateTime, IHiSelectionReadModel<TModelId>, HiSelectionData>
        where TModelId : AggregateId
    {
    }

    /// <summary>
    /// Ties the command and read models of one id type together; the L and R interfaces below fix
    /// the id to one ear.
    /// </summary>
    public interface IHiSelectionRepository<TModelId> : IModelRepository<TModelId, DateTime, IHiSelectionCmdModel<TModelId>, IHiSelectionReadModel<TModelId>>, IGlobalSingletonDependency
        where TModelId : AggregateId
    {
    }

    public interface IHiSelectionRepositoryL : IHiSelectionRepository<HiSelectionIdL>
    {
    }

    public interface IHiSelectionRepositoryR : IHiSelectionRepository<HiSelectionIdR>
    {
    }

    /// <summary>
    /// Stores selection data by model id and DateTime, the same key type the models use.
    /// </summary>
    public interface IHiSelectionDataStore<TModelId> : IDataStorage<TModelId, DateTime>
        where TModelId : AggregateId
    {
    }
}
