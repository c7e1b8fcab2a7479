using System.Configuration;

namespace BriteMex.Plugin.Shared.Vsm.Data.SparcRemDevice
{
    /// <summary>
    /// Application settings of the Sparc REM driver (app.config, section of this class): whether
    /// VU and heart beat replies are traced, and the heart beat interval in milliseconds.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("False")]
        public bool ShowVuEvents
        {
            get { return (bool)this["ShowVuEvents"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("False")]
        public bool ShowHeartBeat
        {
            get { return (bool)this["ShowHeartBeat"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("500")]
        public int PollingInterval
        {
            get { return (int)this["PollingInterval"]; }
        }
    }
}
