using IxbeVel.Solnotia.SyraRix.Interface;
using NorsaVel.DataStorage.Interface;

namespace IxbeVel.Session.GndSessionDataStore.Interface
{
    /// <summary>
    /// The session data of the loaded file, as the session store reads it.
    /// </summary>
    public interface IGndSessionDataSupplier : IStorageDataSupplier<ISolnotiaSessionData>
    {
    }
}
