namespace BriteMex.Kernel.Adapters.StandaloneAdapter.Properties
{
    /// <summary>
    /// The user settings of the standalone program.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The trial days left when the user was last told; -1 before the first time.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        public int RemainingTrialPeriod
        {
            get { return ((int)(this["RemainingTrialPeriod"])); }
            set { this["RemainingTrialPeriod"] = value; }
        }
    }
}
