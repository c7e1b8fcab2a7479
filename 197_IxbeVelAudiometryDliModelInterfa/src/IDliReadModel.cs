using System;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Audiometry.DliModel.Interface
{
    /// <summary>
    /// One of the DLI tests, as read.
    /// </summary>
    public interface IDliReadModel : IReadModel<DliId, DateTime, DliTest>
    {
    }
}
