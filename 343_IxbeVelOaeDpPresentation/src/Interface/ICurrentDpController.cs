using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using IxbeVel.Oae.DpModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.DpPresentation.Interface
{
    /// <summary>
    /// The DP-gram or DP I/O of one ear that the report shows (CurrentDpController); one app-wide
    /// instance per ear id, as the other presentations' current controllers.
    /// </summary>
    public interface ICurrentDpController<T> : IModelController<T>, IGlobalSingletonDependency where T : AggregateId
    {
        Guid ControllerId { get; }

        Dp<T> CurrentDpData { get; }
    }
}
