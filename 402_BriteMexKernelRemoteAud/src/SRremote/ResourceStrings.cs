/*
 * Gives the remote audiometer's localized texts, each read by key through one static resource
 * manager.
 */
namespace SRremote
{
    /// <summary>The remote audiometer's texts (ResourceStrings.resx).</summary>
    internal class ResourceStrings
    {
        private static readonly System.Resources.ResourceManager resourceManager =
            new System.Resources.ResourceManager("SRremote.ResourceStrings", typeof(ResourceStrings).Assembly);

        internal static string MaxNoOfPointsReached
        {
            // With no culture passed, GetString uses the current UI culture; a key absent from the
            // resources gives null.
            get { return resourceManager.GetString("MaxNoOfPointsReached"); }
        }
    }
}
