using System;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.TeSeModel.Interface
{
    /// <summary>
    /// Read side of a TE or SE session (kind and ear by the id type T).
    /// </summary>
    public interface ITeSeReadModel<T> : IReadModel<T, DateTime, TeSe<T>>
        where T : AggregateId
    {
    }

    /// <summary>
    /// Command side of a TE or SE session.
    /// </summary>
    public interface ITeSeCmdModel<T> : ICommandModelAccess<T, DateTime, ITeSeReadModel<T>, TeSe<T>>
        where T : AggregateId
    {
    }
}
