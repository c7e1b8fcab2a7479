using System;
using IxbeVel.Session.SessionModel.Interface;
using NorsaVel.DataStorage.Interface;

namespace IxbeVel.Session.GndSessionDataStore.Interface
{
    /// <summary>
    /// The store the session repository reads its models from.
    /// </summary>
    public interface ISessionDataStore : IDataStorage<SessionId, DateTime>
    {
    }
}
