using System;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Audiometry.SiSiModel.Interface
{
    /// <summary>
    /// One of the SISI tests, as read.
    /// </summary>
    public interface ISiSiReadModel : IReadModel<SiSiId, DateTime, SiSiTest>
    {
    }
}
