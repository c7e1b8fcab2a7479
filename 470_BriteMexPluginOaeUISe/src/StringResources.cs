/*
 * Gives the SE screen its localized texts as static properties, each reading one key from the
 * embedded StringResources resource set of this assembly. The ResourceManager is built on first
 * use and reused after that. Each text is looked up in Culture, and a null Culture means the
 * thread's current UI culture.
 */
namespace BriteMex.Plugin.Oae.UI.Se
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The texts of the SE screen, read from StringResources.resx.
    /// </summary>
    internal class StringResources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    // The base name must match the namespace-qualified name of the embedded
                    // resource, or lookups throw MissingManifestResourceException.
                    resourceMan = new ResourceManager("BriteMex.Plugin.Oae.UI.Se.StringResources", typeof(StringResources).Assembly);
                }

                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string strMeatalContaminationAdviseLowerSynchLevel
        {
            get { return ResourceManager.GetString("strMeatalContaminationAdviseLowerSynchLevel", Culture); }
        }

        internal static string strMeatalContaminationKeepData
        {
            get { return ResourceManager.GetString("strMeatalContaminationKeepData", Culture); }
        }

        internal static string strMeatalContaminationWarning
        {
            get { return ResourceManager.GetString("strMeatalContaminationWarning", Culture); }
        }
    }
}
