/*
 * Hands the hearing instrument test plug-in entry its name and description texts, read by key from
 * the assembly's embedded resources through one ResourceManager that is made on first use and then
 * kept.
 */
namespace BriteMex.Plugin.Hit
{
    /// <summary>
    /// Texts of the hearing instrument test plug-in entry.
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
                    // The base name must equal the embedded resource's full name, or lookups fail.
                    resourceMan = new global::System.Resources.ResourceManager("BriteMex.Plugin.Hit.ResourceStrings", typeof(ResourceStrings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string HitPlugin
        {
            get { return ResourceManager.GetString("HitPlugin"); }
        }

        internal static string HitPluginDescription
        {
            get { return ResourceManager.GetString("HitPluginDescription"); }
        }
    }
}
