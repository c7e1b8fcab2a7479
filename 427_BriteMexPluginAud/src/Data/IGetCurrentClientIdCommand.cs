using System;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// GetCurrentClientIdCommand describes the command to get current selected client/patient
    /// id.
    /// </summary>
    public interface IGetCurrentClientIdCommand : IDeviceCommand
    {
        /// <summary>
        /// Gets current selected client/patient id.
        /// </summary>
        String ClientId {
            // It has a setter as well as a getter, although the summary describes it only as a way
            // to get the current id.
            get;
            set;
        }
    }
}
