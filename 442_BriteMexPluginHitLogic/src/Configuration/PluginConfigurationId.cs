/*
 * Enumerates ids of plugin configuration options, with zero reserved for Unspecified.
 */
using BriteMex.Utility;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
    public enum PluginConfigurationId
    {
        Unspecified = 0,
        DeviceOptions = 1,
        RealDeviceSelected = 2,
        RealDeviceSimulation = 3
    }
}
