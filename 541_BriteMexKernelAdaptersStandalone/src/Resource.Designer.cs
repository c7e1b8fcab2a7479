namespace BriteMex.Kernel.Adapters.StandaloneAdapter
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
                    resourceMan = new global::System.Resources.ResourceManager("BriteMex.Kernel.Adapters.StandaloneAdapter.Resource", typeof(Resource).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string SystrayZalriVio
        {
            get { return ResourceManager.GetString("SystrayZalriVio", resourceCulture); }
        }

        internal static string TrialPeriodExpired
        {
            get { return ResourceManager.GetString("TrialPeriodExpired", resourceCulture); }
        }

        internal static string TrialPeriodExpires
        {
            get { return ResourceManager.GetString("TrialPeriodExpires", resourceCulture); }
        }

        internal static string TrialPeriodExpiresToday
        {
            get { return ResourceManager.GetString("TrialPeriodExpiresToday", resourceCulture); }
        }

        internal static string lowResolutionWarning
        {
            get { return ResourceManager.GetString("lowResolutionWarning", resourceCulture); }
        }
    }
}
