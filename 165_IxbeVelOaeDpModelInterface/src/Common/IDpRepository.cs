using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.DpModel.Interface.Common
{
    /// <summary>
    /// The DP sessions of one kind and ear, one read and command model per session.
    /// </summary>
    public interface IDpRepository<T> : IModelRepository<T, DateTime, IDpCmdModel<T>, IDpReadModel<T>>, IGlobalSingletonDependency
        where T : AggregateId
    {
    }
}
