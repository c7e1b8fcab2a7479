/*
 * Reads the driver's application-scoped settings through ApplicationSettingsBase: each property
 * looks up its own name in the settings store and casts the result to its type. When the
 * configuration has no entry, the string in DefaultSettingValue is converted instead, so "5000"
 * becomes the int 5000 and "False" the bool false.
 */
using System.Configuration;

namespace BriteMex.Plugin.Aud.Data.Itera.Properties
{
    /// <summary>
    /// Application settings of the Itera/Xeta driver (app.config, section of this class): port
    /// timing, VU rate, the oldest firmware versions supported and whether the device is simulated.
    /// </summary>
    internal sealed class IteraSettings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance for reads from several threads, and every caller shares
        /// this one wrapped object through Default.
        /// </summary>
        private static readonly IteraSettings defaultInstance = (IteraSettings)Synchronized(new IteraSettings());

        public static IteraSettings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Application-scoped settings are read-only at run time, which is why no property has a
        /// setter. The indexer key must equal the property name, because ApplicationSettingsBase
        /// registers each setting under the name of its property.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("5000")]
        public int DeviceTimeout
        {
            get { return (int)this["DeviceTimeout"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("10")]
        public int FlushPortInterval
        {
            get { return (int)this["FlushPortInterval"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("300")]
        public int MeasurementSettingsChangedDelay
        {
            get { return (int)this["MeasurementSettingsChangedDelay"]; }
        }

        /// <summary>
        /// The versions are kept as strings such as "2.00", not as numbers, so they stay in their
        /// written form.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("2.00")]
        public string MinimumIteraVersion
        {
            get { return (string)this["MinimumIteraVersion"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("1.00")]
        public string MinimumXetaVersion
        {
            get { return (string)this["MinimumXetaVersion"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("500")]
        public int PollingInterval
        {
            get { return (int)this["PollingInterval"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("False")]
        public bool ShowVuEvents
        {
            get { return (bool)this["ShowVuEvents"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("False")]
        public bool SimulateDevice
        {
            get { return (bool)this["SimulateDevice"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("10")]
        public int VUSpeed
        {
            get { return (int)this["VUSpeed"]; }
        }
    }
}
