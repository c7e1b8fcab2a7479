namespace BriteMex.Plugin.Immittance.LegacyImporter
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("BriteMex.Plugin.Immittance.LegacyImporter.Resource", typeof(Resource).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        ///   The XSLT stylesheet that turns a legacy measurement settings file into the ODS.3 format.
        /// </summary>
        internal static string LegacyMeasurementSettings
        {
            get { return ResourceManager.GetString("LegacyMeasurementSettings", resourceCulture); }
        }
    }
}
