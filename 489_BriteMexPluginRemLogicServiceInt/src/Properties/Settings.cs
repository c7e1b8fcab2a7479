/*
 * Keeps the floating live video-otoscopy window's position, size and state per user, in one
 * synchronized settings instance reached through Default.
 */
using System.Configuration;
using System.Windows;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface.Properties
{
    /// <summary>
    /// The user settings of the REM service interface: where the floating live video-otoscopy window was left.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized returns a thread-safe SettingsBase, hence the cast back to Settings. The
        /// initializer runs once.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// All four bounds default to 0, so before anything is saved they read as a zero-size
        /// rectangle at the origin.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public double LiveVideoOtoscopyDialogXPos { get { return (double)this["LiveVideoOtoscopyDialogXPos"]; } set { this["LiveVideoOtoscopyDialogXPos"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double LiveVideoOtoscopyDialogYPos { get { return (double)this["LiveVideoOtoscopyDialogYPos"]; } set { this["LiveVideoOtoscopyDialogYPos"] = value; } }

        [UserScopedSetting, DefaultSettingValue("0")]
        public double LiveVideoOtoscopyDialogWidth { get { return (double)this["LiveVideoOtoscopyDialogWidth"]; } set { this["LiveVideoOtoscopyDialogWidth"] = value; } }

        /// <summary>
        /// The key must stay spelled exactly like the property name, because the base indexer finds
        /// each setting by its property name.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public double LiveVideoOtoscopyDialogHight { get { return (double)this["LiveVideoOtoscopyDialogHight"]; } set { this["LiveVideoOtoscopyDialogHight"] = value; } }

        /// <summary>
        /// The enum's type converter turns the default text "Normal" into WindowState.Normal.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("Normal")]
        public WindowState LiveVideoOtoscopyDialogWindowState { get { return (WindowState)this["LiveVideoOtoscopyDialogWindowState"]; } set { this["LiveVideoOtoscopyDialogWindowState"] = value; } }
    }
}
