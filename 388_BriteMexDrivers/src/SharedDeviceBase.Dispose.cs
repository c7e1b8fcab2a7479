using System;
using System.Collections.Generic;

namespace BriteMex.Drivers
{
    public abstract partial class SharedDeviceBase<TPort, TPortOptions>
    {
        /// <summary>
        /// Gives the port back to the previous owner and leaves the owner list of these options;
        /// the last owner to leave disposes the shared port.
        /// </summary>
        public virtual void Dispose()
        {
            if (disposed)
                return;
            ReleasePort();
            disposed = true;

            List<SharedDeviceBase<TPort, TPortOptions>> owners;
            if (ownersTable.TryGetValue(Options, out owners))
            {
                owners.Remove(this);
                if (owners.Count == 0)
                {
                    ownersTable.Remove(Options);
                    currentOwnerRefs.Remove(Options);
                    TPort port;
                    if (createdPorts.TryGetValue(Options, out port))
                    {
                        createdPorts.Remove(Options);
                        port.Dispose();
                    }
                }
            }
            GC.SuppressFinalize(this);
        }
    }
}
