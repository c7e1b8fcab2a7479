using System;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Audiometry.MldModel.Interface
{
    /// <summary>
    /// One of the MLD tests, as read.
    /// </summary>
    public interface IMldReadModel : IReadModel<MldId, DateTime, Mld>
    {
    }
}
