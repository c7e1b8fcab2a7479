using System;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Audiometry.AblbModel.Interface
{
    /// <summary>
    /// One of the ABLB tests, as read.
    /// </summary>
    public interface IAblbReadModel : IReadModel<AblbId, DateTime, AblbTest>
    {
    }
}
