namespace BriteMex.Kernel.UI.WpfControls
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("BriteMex.Kernel.UI.WpfControls.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string Back
        {
            get { return ResourceManager.GetString("Back", resourceCulture); }
        }

        internal static string Next
        {
            get { return ResourceManager.GetString("Next", resourceCulture); }
        }

        internal static string Finish
        {
            get { return ResourceManager.GetString("Finish", resourceCulture); }
        }

        internal static string Cancel
        {
            get { return ResourceManager.GetString("Cancel", resourceCulture); }
        }

        internal static string OK
        {
            get { return ResourceManager.GetString("OK", resourceCulture); }
        }

        internal static string Close
        {
            get { return ResourceManager.GetString("Close", resourceCulture); }
        }

        internal static string ConfigurationWizard
        {
            get { return ResourceManager.GetString("ConfigurationWizard", resourceCulture); }
        }

        internal static string ReportManager
        {
            get { return ResourceManager.GetString("ReportManager", resourceCulture); }
        }

        internal static string Preview
        {
            get { return ResourceManager.GetString("Preview", resourceCulture); }
        }

        internal static string Print
        {
            get { return ResourceManager.GetString("Print", resourceCulture); }
        }

        internal static string SeverityOverlay
        {
            get { return ResourceManager.GetString("SeverityOverlay", resourceCulture); }
        }

        internal static string TestSelector
        {
            get { return ResourceManager.GetString("TestSelector", resourceCulture); }
        }

        internal static string ClientDetails
        {
            get { return ResourceManager.GetString("ClientDetails", resourceCulture); }
        }

        internal static string ClientId
        {
            get { return ResourceManager.GetString("ClientId", resourceCulture); }
        }

        internal static string FirstName
        {
            get { return ResourceManager.GetString("FirstName", resourceCulture); }
        }

        internal static string LastName
        {
            get { return ResourceManager.GetString("LastName", resourceCulture); }
        }

        internal static string BirthDate
        {
            get { return ResourceManager.GetString("BirthDate", resourceCulture); }
        }

        internal static string SessionDate
        {
            get { return ResourceManager.GetString("SessionDate", resourceCulture); }
        }

        internal static string SessionNotes
        {
            get { return ResourceManager.GetString("SessionNotes", resourceCulture); }
        }

        internal static string IncludeNotesInReport
        {
            get { return ResourceManager.GetString("IncludeNotesInReport", resourceCulture); }
        }

        internal static string NewSession
        {
            get { return ResourceManager.GetString("NewSession", resourceCulture); }
        }

        internal static string MeasurementEvaluation
        {
            get { return ResourceManager.GetString("MeasurementEvaluation", resourceCulture); }
        }

        internal static string Comment
        {
            get { return ResourceManager.GetString("Comment", resourceCulture); }
        }
    }
}
