namespace BriteMex.Kernel.UI.Reporting.res
{
    /// <summary>
    ///   A strongly-typed resource class for the report template selection texts.
    /// </summary>
    internal class Resource1
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("BriteMex.Kernel.UI.Reporting.res.Resource1", typeof(Resource1).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string CanceButtonText { get { return ResourceManager.GetString("CanceButtonText", Culture); } }

        internal static string NameLabel { get { return ResourceManager.GetString("NameLabel", Culture); } }

        internal static string OkButtonText { get { return ResourceManager.GetString("OkButtonText", Culture); } }

        internal static string SelectReportTemplateTitle { get { return ResourceManager.GetString("SelectReportTemplateTitle", Culture); } }

        internal static string ShowConfidential { get { return ResourceManager.GetString("ShowConfidential", Culture); } }
    }
}
