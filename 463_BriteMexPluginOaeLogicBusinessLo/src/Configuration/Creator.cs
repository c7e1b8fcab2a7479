using BriteMex.Plugin.Oae.WcfUtility;

namespace BriteMex.Plugin.Oae.Logic.Configuration
{
    /// <summary>
    /// Opens the "Oae.Configuration" host with ConfigurationServer behind the two endpoints the
    /// clients (473 ConfigurationClient, KernelConfigurationClient) connect to.
    /// </summary>
    public class Creator
    {
        public static Host CreateHost()
        {
            return new Host("Oae.Configuration", typeof(ConfigurationServer), new[] { typeof(IConfigurationServer), typeof(IKernelConfigurationServer) });
        }
    }
}
