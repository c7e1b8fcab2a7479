namespace BriteMex.Plugin.Immittance
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Help topics of the plug-in's views and wizard pages, looked up in the help resources
    /// (BriteMex.Plugin.Immittance.HelpInfo) with the culture set here (the plug-in sets the invariant one:
    /// the topics name HTML files of the help).
    /// </summary>
    internal static class HelpInfo
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("BriteMex.Plugin.Immittance.HelpInfo", typeof(HelpInfo).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string DecayViewHelp { get { return GetTopic("DecayViewHelp"); } }

        internal static string DeviceSelectionHelp { get { return GetTopic("DeviceSelectionHelp"); } }

        internal static string EtfpViewHelp { get { return GetTopic("EtfpViewHelp"); } }

        internal static string FirmwareUpgradeHelp { get { return GetTopic("FirmwareUpgradeHelp"); } }

        internal static string SyncSettingsWizardHelp { get { return GetTopic("SyncSettingsWizardHelp"); } }

        private static string GetTopic(string name)
        {
            return ResourceManager.GetString(name, Culture);
        }
    }
}
