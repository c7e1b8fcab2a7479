using System;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// IFlagAllClientAsSavedCommand is describing the method to flag
    /// all clients with index as saved of ServiceTool.
    /// </summary>
    public interface IFlagClientAsSavedCommand : IDeviceCommand
    {
        /// <summary>
        /// The Client Id 
        /// </summary>
        String ClientId
        {
            // This identifies the one client to flag, even though the summary speaks of all
            // clients.
            get;
            set;
        }
    }

}
