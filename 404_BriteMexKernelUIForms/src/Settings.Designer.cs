namespace BriteMex.Kernel.UI.Forms
{
    /// <summary>
    /// The application settings of the kernel forms.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Whether File Open stays available in tray mode.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ForceEnableOpenFile
        {
            get { return ((bool)(this["ForceEnableOpenFile"])); }
        }
    }
}
