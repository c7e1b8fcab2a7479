/*
 * Gives the plug-in entry's name and description texts, each looked up by key through one shared
 * ResourceManager over the assembly's embedded resource table.
 */
namespace BriteMex.Plugin.Immittance2
{
    /// <summary>
    /// Texts of the Immittance2 plug-in entry.
    /// </summary>
    internal class ResourceStrings
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Built on first access and reused afterwards; the base name must match the
                // embedded resource's full name, or lookups fail.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("BriteMex.Plugin.Immittance2.ResourceStrings", typeof(ResourceStrings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string Immittance2Plugin
        {
            // GetString returns null when the key is missing from the table.
            get { return ResourceManager.GetString("Immittance2Plugin"); }
        }

        internal static string Immittance2PluginDescription
        {
            get { return ResourceManager.GetString("Immittance2PluginDescription"); }
        }
    }
}
