namespace BriteMex.Kernel.UI.Forms
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class StringResource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("BriteMex.Kernel.UI.Forms.StringResource", typeof(StringResource).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string DefaultIndicator
        {
            get { return ResourceManager.GetString("DefaultIndicator", resourceCulture); }
        }

        internal static string HideAllPluginsError
        {
            get { return ResourceManager.GetString("HideAllPluginsError", resourceCulture); }
        }

        internal static string MissingTemplate
        {
            get { return ResourceManager.GetString("MissingTemplate", resourceCulture); }
        }

        internal static string NoTemplateSelected
        {
            get { return ResourceManager.GetString("NoTemplateSelected", resourceCulture); }
        }

        internal static string strUserSelectSharedFolder
        {
            get { return ResourceManager.GetString("strUserSelectSharedFolder", resourceCulture); }
        }

        internal static string strUserSettings
        {
            get { return ResourceManager.GetString("strUserSettings", resourceCulture); }
        }
    }
}
