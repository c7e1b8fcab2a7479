namespace BriteMex.Kernel.UI.Forms
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class ResourceStrings
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("BriteMex.Kernel.UI.Forms.ResourceStrings", typeof(ResourceStrings).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string Applications
        {
            get { return ResourceManager.GetString("Applications", resourceCulture); }
        }

        internal static string Client
        {
            get { return ResourceManager.GetString("Client", resourceCulture); }
        }

        internal static string ClientDetails
        {
            get { return ResourceManager.GetString("ClientDetails", resourceCulture); }
        }

        internal static string ClientSyncCtrl_lbHeaderText
        {
            get { return ResourceManager.GetString("ClientSyncCtrl_lbHeaderText", resourceCulture); }
        }

        internal static string ClientSyncCtrl_rbNoText
        {
            get { return ResourceManager.GetString("ClientSyncCtrl_rbNoText", resourceCulture); }
        }

        internal static string ClientSyncCtrl_rbYesText
        {
            get { return ResourceManager.GetString("ClientSyncCtrl_rbYesText", resourceCulture); }
        }

        internal static string Daily
        {
            get { return ResourceManager.GetString("Daily", resourceCulture); }
        }

        internal static string DisablePluginWithData
        {
            get { return ResourceManager.GetString("DisablePluginWithData", resourceCulture); }
        }

        internal static string EnableWillDisablePluginWithData
        {
            get { return ResourceManager.GetString("EnableWillDisablePluginWithData", resourceCulture); }
        }

        internal static string Export
        {
            get { return ResourceManager.GetString("Export", resourceCulture); }
        }

        internal static string General
        {
            get { return ResourceManager.GetString("General", resourceCulture); }
        }

        internal static string LanguageSupport
        {
            get { return ResourceManager.GetString("LanguageSupport", resourceCulture); }
        }

        internal static string LastSelectedPathInserted
        {
            get { return ResourceManager.GetString("LastSelectedPathInserted", resourceCulture); }
        }

        internal static string LoadFile
        {
            get { return ResourceManager.GetString("LoadFile", resourceCulture); }
        }

        internal static string LoadOptions
        {
            get { return ResourceManager.GetString("LoadOptions", resourceCulture); }
        }

        internal static string LockUserTests
        {
            get { return ResourceManager.GetString("LockUserTests", resourceCulture); }
        }

        internal static string Monthly
        {
            get { return ResourceManager.GetString("Monthly", resourceCulture); }
        }

        internal static string MustRestart
        {
            get { return ResourceManager.GetString("MustRestart", resourceCulture); }
        }

        internal static string OptionsCtrl_chkClientDetailsText
        {
            get { return ResourceManager.GetString("OptionsCtrl_chkClientDetailsText", resourceCulture); }
        }

        internal static string PathNotFound
        {
            get { return ResourceManager.GetString("PathNotFound", resourceCulture); }
        }

        internal static string PathNotWritable
        {
            get { return ResourceManager.GetString("PathNotWritable", resourceCulture); }
        }

        internal static string Patient
        {
            get { return ResourceManager.GetString("Patient", resourceCulture); }
        }

        internal static string SaveFile
        {
            get { return ResourceManager.GetString("SaveFile", resourceCulture); }
        }

        internal static string Unsupported
        {
            get { return ResourceManager.GetString("Unsupported", resourceCulture); }
        }

        internal static string Weekly
        {
            get { return ResourceManager.GetString("Weekly", resourceCulture); }
        }

        internal static string Yearly
        {
            get { return ResourceManager.GetString("Yearly", resourceCulture); }
        }

        internal static string Navigator
        {
            get { return ResourceManager.GetString("Navigator", resourceCulture); }
        }

        internal static string ControlPanel
        {
            get { return ResourceManager.GetString("ControlPanel", resourceCulture); }
        }
    }
}
