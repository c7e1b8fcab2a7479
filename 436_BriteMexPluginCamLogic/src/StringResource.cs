/*
 * Provides the strings for video otoscopy descriptions from an embedded resource table through one
 * ResourceManager.
 */
namespace BriteMex.Plugin.Cam.Logic
{
    /// <summary>
    /// Texts of the Noah action description of the video otoscopy data.
    /// </summary>
    internal class StringResource
    {
        /// <summary>
        /// Stays null until ResourceManager is first read.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The manager is created on first use and then reused for every later lookup.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must match the embedded resource's full name in this assembly,
                    // or every GetString call fails to find its key.
                    resourceMan = new global::System.Resources.ResourceManager("BriteMex.Plugin.Cam.Logic.StringResource", typeof(StringResource).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string strNOAHDescriptionFormatString
        {
            // GetString(name) looks the key up for the current UI culture and returns null if the
            // key is missing.
            get { return ResourceManager.GetString("strNOAHDescriptionFormatString"); }
        }

        internal static string strProductName
        {
            get { return ResourceManager.GetString("strProductName"); }
        }

        internal static string strVideoOtoscopyLeft
        {
            get { return ResourceManager.GetString("strVideoOtoscopyLeft"); }
        }

        internal static string strVideoOtoscopyRight
        {
            get { return ResourceManager.GetString("strVideoOtoscopyRight"); }
        }
    }
}
