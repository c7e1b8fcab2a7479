/*
 * Exposes the driver's read-only, application-scoped settings through one shared instance; each
 * property returns the app.config value or, when that is absent, the value in its
 * DefaultSettingValue attribute.
 */
using System.Configuration;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Application settings of the audiometer driver (app.config, section of this class): trace
    /// switches, port timing and whether settings are sent as one meta command block.
    /// </summary>
    internal sealed class AlligatorSettings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that its settings can be read from several threads at
        /// once.
        /// </summary>
        private static readonly AlligatorSettings defaultInstance = (AlligatorSettings)Synchronized(new AlligatorSettings());

        public static AlligatorSettings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("False")]
        public bool ShowVuEvents
        {
            // The indexer returns the value already converted to the declared type, so the cast
            // only unboxes it; a key that differs from the setting's name is not found and throws.
            get { return (bool)this["ShowVuEvents"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("False")]
        public bool ShowHeartBeat
        {
            get { return (bool)this["ShowHeartBeat"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("10")]
        public int FlushPortInterval
        {
            get { return (int)this["FlushPortInterval"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("10")]
        public int RetryLimit
        {
            get { return (int)this["RetryLimit"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("5000")]
        public int DeviceTimeout
        {
            get { return (int)this["DeviceTimeout"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("500")]
        public int PollingInterval
        {
            get { return (int)this["PollingInterval"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("True")]
        public bool UseMetaCommands
        {
            get { return (bool)this["UseMetaCommands"]; }
        }
    }
}
