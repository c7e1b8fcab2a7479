using System;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Audiometry.TinnitusModel.Interface
{
    /// <summary>
    /// One of the tinnitus evaluations, as read.
    /// </summary>
    public interface ITinnitusReadModel : IReadModel<TinnitusId, DateTime, Tinnitus>
    {
    }
}
