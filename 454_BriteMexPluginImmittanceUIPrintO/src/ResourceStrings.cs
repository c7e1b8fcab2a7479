/*
 * Looks up the report texts by key in this assembly's embedded resource table through one shared
 * ResourceManager, reading each in the current UI culture.
 */
using System.Resources;

namespace BriteMex.Plugin.Immittance.UI.PrintObjects
{
    /// <summary>The texts the print objects put into the report (stimulus side, tympanogram type).</summary>
    internal static class ResourceStrings
    {
        /// <summary>
        /// Built once, when the class is first used; if no resource table has this base name, every
        /// getter throws MissingManifestResourceException.
        /// </summary>
        private static readonly ResourceManager resourceManager =
            new ResourceManager("BriteMex.Plugin.Immittance.UI.PrintObjects.ResourceStrings", typeof(ResourceStrings).Assembly);

        /// <summary>
        /// A key missing from the table returns null rather than throwing.
        /// </summary>
        internal static string Contra { get { return resourceManager.GetString("Contra"); } }
        internal static string Ipsi { get { return resourceManager.GetString("Ipsi"); } }
        internal static string TypeA { get { return resourceManager.GetString("TypeA"); } }
        internal static string TypeAD { get { return resourceManager.GetString("TypeAD"); } }
        internal static string TypeAS { get { return resourceManager.GetString("TypeAS"); } }
        internal static string TypeB { get { return resourceManager.GetString("TypeB"); } }
        internal static string TypeC { get { return resourceManager.GetString("TypeC"); } }
        internal static string TypeD { get { return resourceManager.GetString("TypeD"); } }
        internal static string TypeE { get { return resourceManager.GetString("TypeE"); } }
        internal static string TypeUnknown { get { return resourceManager.GetString("TypeUnknown"); } }
    }
}
