/*
 * Gives typed access to the assembly's embedded string table "BriteMex.Plugin.Aud.Data.Resources".
 * It builds one shared ResourceManager on first use and reads each text through it, in the current
 * UI culture.
 */
namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// The Sparc/Dragonfly driver's texts (Resources.resx beside this file).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must match the embedded resource's full name. If it does not,
                    // every GetString below throws MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager("BriteMex.Plugin.Aud.Data.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string FullLicenseName
        {
            get { return ResourceManager.GetString("FullLicenseName"); }
        }

        internal static string LimitedLicenseName
        {
            get { return ResourceManager.GetString("LimitedLicenseName"); }
        }
    }
}
