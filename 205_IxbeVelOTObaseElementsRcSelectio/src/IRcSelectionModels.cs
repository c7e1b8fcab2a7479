/*
 * Declares the remote-control selection's read model, command model, repository and data store as
 * typed forms of the generic framework interfaces, all keyed by RcSelectionId with DateTime as the
 * second type argument. The repository joins the command and read models and is marked
 * IGlobalSingletonDependency.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using NorsaVel.DataStorage.Interface;

namespace IxbeVel.OTObaseElements.RcSelectionModel.Interface
{
    /// <summary>
    /// Read side of the remote control selection.
    /// </summary>
    public interface IRcSelectionReadModel : IReadModel<RcSelectionId, DateTime, RcSelectionData>
    {
    }

    public interface IRcSelectionCmdModel : ICommandModelAccess<RcSelectionId, DateTime, IRcSelectionReadModel, RcSelectionData>
    {
    }

    public interface IRcSelectionRepository : IModelRepository<RcSelectionId, DateTime, IRcSelectionCmdModel, IRcSelectionReadModel>, IGlobalSingletonDependency
    {
    }

    public interface IRcSelectionDataStore : IDataStorage<RcSelectionId, DateTime>
    {
    }
}
