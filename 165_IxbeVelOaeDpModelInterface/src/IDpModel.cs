using System;
using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.DpModel.Interface
{
    /// <summary>
    /// Read side of a DP session (DP-gram or DP-IO, per ear by the id type T).
    /// </summary>
    public interface IDpReadModel<T> : IReadModel<T, DateTime, Dp<T>>
        where T : AggregateId
    {
    }

    /// <summary>
    /// Command side of a DP session.
    /// </summary>
    public interface IDpCmdModel<T> : ICommandModelAccess<T, DateTime, IDpReadModel<T>, Dp<T>>
        where T : AggregateId
    {
    }
}
