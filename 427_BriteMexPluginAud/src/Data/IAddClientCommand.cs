using System;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// IAddClientCommand is describing the method to add a service tool client
    /// to the sub system.
    /// </summary>
    [FeatureName(typeof(AudStringResources), "ClientHandling")]
    public interface IAddClientCommand : IDeviceCommand
    {
        /// <summary>
        /// The client/patient id to add.
        /// </summary>
        String ClientId {
            // This is a plain string with no type constraint; matching it against existing clients
            // is left to the implementation.
            get;
            set;
        }

        /// <summary>
        /// Firstname field of the client/patient
        /// </summary>
        String FirstName {
            // Both name fields can be read and set, separately from ClientId.
            get;
            set;
        }

        /// <summary>
        /// Lastname field of the client/patient
        /// </summary>
        String LastName {
            get;
            set;
        }
    }
}
