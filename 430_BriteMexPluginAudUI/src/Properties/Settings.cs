using System.Configuration;

namespace BriteMex.Plugin.Aud.UI.Properties
{
    /// <summary>
    /// User settings of the audiometry screens of this assembly: where the flipping-of-controls
    /// dialog was last placed (ToolAndMenuHelper opens it there and stores it on close).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public double FlipDialogLeft
        {
            get { return (double)this["FlipDialogLeft"]; }
            set { this["FlipDialogLeft"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public double FlipDialogTop
        {
            get { return (double)this["FlipDialogTop"]; }
            set { this["FlipDialogTop"] = value; }
        }

        /// <summary>
        /// A System.Windows.WindowState as int (0 is Normal).
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int FlipDialogWindowState
        {
            get { return (int)this["FlipDialogWindowState"]; }
            set { this["FlipDialogWindowState"] = value; }
        }
    }
}
