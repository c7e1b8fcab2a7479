using System;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Audiometry.QuickSinModel.Interface
{
    /// <summary>
    /// One of the QuickSIN tests, as read.
    /// </summary>
    public interface IQuickSinReadModel : IReadModel<QuickSinId, DateTime, QuickSin>
    {
    }
}
