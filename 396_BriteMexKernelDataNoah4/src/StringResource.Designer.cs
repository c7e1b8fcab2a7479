namespace BriteMex.Kernel.Data.Noah4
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
                    resourceMan = new global::System.Resources.ResourceManager("BriteMex.Kernel.Data.Noah4.StringResource", typeof(StringResource).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string CannotSetNOAHPatient
        {
            get { return ResourceManager.GetString("CannotSetNOAHPatient", resourceCulture); }
        }

        internal static string CloseZalriVio
        {
            get { return ResourceManager.GetString("CloseZalriVio", resourceCulture); }
        }

        internal static string NoPatientSelectedExplanation
        {
            get { return ResourceManager.GetString("NoPatientSelectedExplanation", resourceCulture); }
        }

        internal static string NoPatientSelectedTitle
        {
            get { return ResourceManager.GetString("NoPatientSelectedTitle", resourceCulture); }
        }

        internal static string NoahConnectFailureExplanation
        {
            get { return ResourceManager.GetString("NoahConnectFailureExplanation", resourceCulture); }
        }

        internal static string NoahConnectFailureTitle
        {
            get { return ResourceManager.GetString("NoahConnectFailureTitle", resourceCulture); }
        }

        internal static string NoahLoginFailureExplanation
        {
            get { return ResourceManager.GetString("NoahLoginFailureExplanation", resourceCulture); }
        }

        internal static string NoahLoginFailureTitle
        {
            get { return ResourceManager.GetString("NoahLoginFailureTitle", resourceCulture); }
        }

        internal static string RetryConnect
        {
            get { return ResourceManager.GetString("RetryConnect", resourceCulture); }
        }

        internal static string RetryLogin
        {
            get { return ResourceManager.GetString("RetryLogin", resourceCulture); }
        }

        internal static string RunStandalone
        {
            get { return ResourceManager.GetString("RunStandalone", resourceCulture); }
        }

        internal static string SelectPatient
        {
            get { return ResourceManager.GetString("SelectPatient", resourceCulture); }
        }
    }
}
