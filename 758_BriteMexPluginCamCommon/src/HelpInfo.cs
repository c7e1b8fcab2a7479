/*
 * Gives the LiveTm and EditTm help keywords from the HelpInfo resources of this assembly. Each is
 * read under its own property name through a ResourceManager created on first access, and a
 * missing key gives null for the current UI culture.
 */
namespace BriteMex.Plugin.Cam.Common
{
    /// <summary>
    /// Help keywords of the video otoscopy test modalities.
    /// </summary>
    public class HelpInfo
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("BriteMex.Plugin.Cam.Common.HelpInfo", typeof(HelpInfo).Assembly);
                }
                return resourceMan;
            }
        }

        public static string LiveTm
        {
            get { return ResourceManager.GetString("LiveTm"); }
        }

        public static string EditTm
        {
            get { return ResourceManager.GetString("EditTm"); }
        }
    }
}
