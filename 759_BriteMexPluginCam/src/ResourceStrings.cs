/*
 * Hands the video otoscopy plug-in entry the texts whose keys its PluginMeta attribute names, each
 * read in the current UI culture from one ResourceManager that is made on first use.
 */
namespace BriteMex.Plugin.Cam
{
    /// <summary>
    /// Texts of the video otoscopy plug-in entry.
    /// </summary>
    internal class ResourceStrings
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("BriteMex.Plugin.Cam.ResourceStrings", typeof(ResourceStrings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string CamPlugin
        {
            // A key that no culture's resources hold gives null rather than an exception.
            get { return ResourceManager.GetString("CamPlugin"); }
        }

        internal static string CamPluginDescription
        {
            get { return ResourceManager.GetString("CamPluginDescription"); }
        }
    }
}
