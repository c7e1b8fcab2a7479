using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.TeSeModel.Interface.Common
{
    /// <summary>
    /// The TE or SE sessions of one ear, one read and command model per session.
    /// </summary>
    public interface ITeSeRepository<T> : IModelRepository<T, DateTime, ITeSeCmdModel<T>, ITeSeReadModel<T>>, IGlobalSingletonDependency
        where T : AggregateId
    {
    }
}
