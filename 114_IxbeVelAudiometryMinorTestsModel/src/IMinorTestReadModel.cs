using System;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Audiometry.MinorTestsModel.Interface
{
    /// <summary>
    /// One of the minor tests, as read.
    /// </summary>
    public interface IMinorTestReadModel : IReadModel<MinorTestsId, DateTime, MinorTests>
    {
    }
}
