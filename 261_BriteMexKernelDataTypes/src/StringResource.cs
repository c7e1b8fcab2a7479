/*
 * Builds one ResourceManager over the embedded StringResource resources on first use and serves
 * the six severity labels from it. Each label is looked up by key in the current UI culture on
 * every read.
 */
namespace BriteMex.Kernel.Data.Types
{
    using System.Resources;

    /// <summary>
    /// Texts of the kernel data types (StringResource.resx).
    /// </summary>
    internal static class StringResource
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // Created lazily and then reused. The base name must match the namespace-qualified
                // name of the embedded resource, or every lookup throws
                // MissingManifestResourceException.
                if (resourceManager == null)
                    resourceManager = new ResourceManager("BriteMex.Kernel.Data.Types.StringResource", typeof(StringResource).Assembly);
                return resourceManager;
            }
        }

        /// <summary>
        /// GetString returns null for a key missing from the resources, so in that case the label
        /// is null rather than empty.
        /// </summary>
        internal static string SeverityNormal { get { return ResourceManager.GetString("SeverityNormal"); } }
        internal static string SeverityMild { get { return ResourceManager.GetString("SeverityMild"); } }
        internal static string SeverityModerate { get { return ResourceManager.GetString("SeverityModerate"); } }
        internal static string SeverityModerateToSevere { get { return ResourceManager.GetString("SeverityModerateToSevere"); } }
        internal static string SeveritySevere { get { return ResourceManager.GetString("SeveritySevere"); } }
        internal static string SeverityProfound { get { return ResourceManager.GetString("SeverityProfound"); } }
    }
}
