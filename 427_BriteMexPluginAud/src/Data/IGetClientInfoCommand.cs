using System;
using BriteMex.Drivers;
using IxbeVel.MeasurementMetaData.Interface;


namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// GetClientInfoCommand gets information about a service tool client/patient element.
    /// </summary>
    public interface IGetClientInfoCommand : IDeviceCommand
    {
        /// <summary> Specifies a patient/client the clientId should correspond to an existing patient if
        /// it is null no input will be given.
        /// </summary>
        String ClientId
        {
            // Per the summary, ClientId should match an existing client; a null value means no
            // input is given.
            get;
            set;
        }

        /// <summary>
        /// Gets client information based on client id.
        /// </summary>
        Client ClientInfo
        {
            // This is read-only and exposed to the caller as the result of the lookup by ClientId.
            get;
        }
    }
}
