/*
 * Gives the display texts for the Cam enum values from the CamEnumStrings resources embedded in
 * this assembly. Each property reads the string whose key is its own name, through a
 * ResourceManager made on first use. No culture is passed, so GetString uses the current UI
 * culture and gives null for a missing key.
 */
namespace BriteMex.Plugin.Cam.Common
{
    /// <summary>
    /// Display texts of the video otoscopy enums in the options (CamEnumConverter).
    /// </summary>
    public class CamEnumStrings
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Made once and then reused. Its base name must match the embedded resource's full
                // name, or every lookup throws MissingManifestResourceException.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("BriteMex.Plugin.Cam.Common.CamEnumStrings", typeof(CamEnumStrings).Assembly);
                }
                return resourceMan;
            }
        }

        public static string LeftRight
        {
            get { return ResourceManager.GetString("LeftRight"); }
        }

        public static string RightLeft
        {
            get { return ResourceManager.GetString("RightLeft"); }
        }

        public static string RightToLeft
        {
            get { return ResourceManager.GetString("RightToLeft"); }
        }

        public static string LeftToRight
        {
            get { return ResourceManager.GetString("LeftToRight"); }
        }
    }
}
