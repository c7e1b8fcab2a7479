/*
 * Keeps the historical data dialog's left, top, width, height and window state per user through
 * ApplicationSettingsBase, in one synchronized instance reached through Default. Each property
 * reads and writes the base indexer under a key equal to its own name. Values set here reach the
 * user's configuration only when Save is called.
 */
namespace BriteMex.Plugin.Oae.UI.UiCommon.Properties
{
    /// <summary>
    /// The user settings of the OAE screens: where the historical data dialog was last placed.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized returns a thread-safe SettingsBase, so it has to be cast back to Settings.
        /// The static initializer builds it once.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public double HistoricalDialogLeft
        {
            // The indexer returns object. Because the property is typed double, the default text
            // "100" has already become the double 100.0 by the time it is read here.
            get { return ((double)(this["HistoricalDialogLeft"])); }
            set { this["HistoricalDialogLeft"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public double HistoricalDialogTop
        {
            get { return ((double)(this["HistoricalDialogTop"])); }
            set { this["HistoricalDialogTop"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("300")]
        public double HistoricalDialogWidth
        {
            get { return ((double)(this["HistoricalDialogWidth"])); }
            set { this["HistoricalDialogWidth"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("400")]
        public double HistoricalDialogHeight
        {
            get { return ((double)(this["HistoricalDialogHeight"])); }
            set { this["HistoricalDialogHeight"] = value; }
        }

        /// <summary> A System.Windows.WindowState, stored as its number. </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int HistoricalDialogWindowState
        {
            // In WindowState, 0 is Normal, 1 is Minimized and 2 is Maximized, so by default the
            // dialog opens in its normal state.
            get { return ((int)(this["HistoricalDialogWindowState"])); }
            set { this["HistoricalDialogWindowState"] = value; }
        }
    }
}
