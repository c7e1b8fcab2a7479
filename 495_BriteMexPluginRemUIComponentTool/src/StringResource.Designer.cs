namespace BriteMex.Plugin.Rem.UI.ComponentTools
{
    using System.ComponentModel;
    using System.Globalization;
    using System.Resources;

    /// <summary>A strongly-typed resource class, for looking up localized strings and the legend buttons' images.</summary>
    internal class StringResource
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal StringResource()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("BriteMex.Plugin.Rem.UI.ComponentTools.StringResource", typeof(StringResource).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string strAddComments
        {
            get { return ResourceManager.GetString("strAddComments", resourceCulture); }
        }

        internal static string strComments
        {
            get { return ResourceManager.GetString("strComments", resourceCulture); }
        }

        internal static string strMostRecentCurveText
        {
            get { return ResourceManager.GetString("strMostRecentCurveText", resourceCulture); }
        }

        internal static string strShowFittingDetailsForThisCurve
        {
            get { return ResourceManager.GetString("strShowFittingDetailsForThisCurve", resourceCulture); }
        }

        internal static string strCBFMeasurement
        {
            get { return ResourceManager.GetString("strCBFMeasurement", resourceCulture); }
        }

        internal static string ReferenceLevel
        {
            get { return ResourceManager.GetString("ReferenceLevel", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Comments
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Comments", resourceCulture); }
        }

        internal static System.Drawing.Bitmap FittingDetails
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("FittingDetails", resourceCulture); }
        }
    }
}
