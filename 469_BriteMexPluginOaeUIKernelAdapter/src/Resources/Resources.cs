/*
 * Gives typed, static access to the kernel adapter's localized strings. Each property looks up its
 * key through one shared ResourceManager, using the Culture set on the class.
 */
namespace BriteMex.Plugin.Oae.UI.KernelAdapter.Resources
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The texts of the OAE kernel adapter (test modality names and tool tips, import notes), read
    /// from Resources.resx.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// Created on first access and then reused by every property.
        /// </summary>
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    // The base name must match the embedded resource's name; otherwise the lookups
                    // fail with MissingManifestResourceException.
                    resourceMan = new ResourceManager("BriteMex.Plugin.Oae.UI.KernelAdapter.Resources.Resources", typeof(Resources).Assembly);
                }

                return resourceMan;
            }
        }

        /// <summary>
        /// When this is null, ResourceManager uses the current thread's UI culture for each lookup.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string dpio
        {
            // Looked up on every read, so changing Culture takes effect on the next access; a key
            // missing from every culture returns null.
            get { return ResourceManager.GetString("dpio", Culture); }
        }

        public static string dpiott
        {
            get { return ResourceManager.GetString("dpiott", Culture); }
        }

        public static string dpoae
        {
            get { return ResourceManager.GetString("dpoae", Culture); }
        }

        public static string dpoaett
        {
            get { return ResourceManager.GetString("dpoaett", Culture); }
        }

        public static string seoae
        {
            get { return ResourceManager.GetString("seoae", Culture); }
        }

        public static string seoaett
        {
            get { return ResourceManager.GetString("seoaett", Culture); }
        }

        public static string strImportedData
        {
            get { return ResourceManager.GetString("strImportedData", Culture); }
        }

        public static string strImportedThirdPartyData
        {
            get { return ResourceManager.GetString("strImportedThirdPartyData", Culture); }
        }

        public static string teoae
        {
            get { return ResourceManager.GetString("teoae", Culture); }
        }

        public static string teoaett
        {
            get { return ResourceManager.GetString("teoaett", Culture); }
        }

        public static string oae
        {
            get { return ResourceManager.GetString("oae", Culture); }
        }

        public static string oaett
        {
            get { return ResourceManager.GetString("oaett", Culture); }
        }
    }
}
