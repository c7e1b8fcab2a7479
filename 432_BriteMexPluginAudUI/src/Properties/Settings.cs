using System.Configuration;

namespace BriteMex.Plugin.Aud.UI.Properties
{
    /// <summary>
    /// User settings of the audiometry processes; the speech and QuickSIN processes save them when
    /// their test is left.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }
    }

    /// <summary>
    /// Where the monitor and level dialog was last placed (MonitorAndLevelHandler).
    /// </summary>
    internal sealed class ProcessSettings : ApplicationSettingsBase
    {
        private static readonly ProcessSettings defaultInstance = (ProcessSettings)Synchronized(new ProcessSettings());

        public static ProcessSettings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int MonitorAndLevelDialogLeft
        {
            get { return (int)this["MonitorAndLevelDialogLeft"]; }
            set { this["MonitorAndLevelDialogLeft"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int MonitorAndLevelDialogTop
        {
            get { return (int)this["MonitorAndLevelDialogTop"]; }
            set { this["MonitorAndLevelDialogTop"] = value; }
        }

        /// <summary>The camera window's place: left;top;width;height;state, empty while never stored (PropertyHandler).</summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string OtocamWindow
        {
            get { return (string)this["OtocamWindow"]; }
            set { this["OtocamWindow"] = value; }
        }
    }
}
