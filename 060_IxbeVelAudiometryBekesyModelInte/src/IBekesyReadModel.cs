using System;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Audiometry.BekesyModel.Interface
{
    /// <summary>
    /// One of the Bekesy tests, as read.
    /// </summary>
    public interface IBekesyReadModel : IReadModel<BekesyId, DateTime, BekesyTest>
    {
    }
}
