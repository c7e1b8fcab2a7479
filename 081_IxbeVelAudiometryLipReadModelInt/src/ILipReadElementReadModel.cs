using System;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Audiometry.LipReadModel.Interface
{
    /// <summary>
    /// One of the lip reading tests, as read.
    /// </summary>
    public interface ILipReadElementReadModel : IReadModel<LipReadId, DateTime, LipRead>
    {
    }
}
