using System.Collections.Generic;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Requests information about result data that was transferred from the portable device through the Universal Service tool.
    /// The inforamtion about the stored test results are requested from the primary service tool, i.e. the database.
    /// </summary>
    [FeatureName( typeof ( AudStringResources ), "TransferingTestResults" )]
    public interface IGetTestedClientsCommand : IDeviceCommand
    {
        /// <summary>
        /// List of all clients for which there are test results stored in primary service tool (database)
        /// </summary>
        System.Collections.Generic.ICollection<string> TestedClients { get; }
    }
}
