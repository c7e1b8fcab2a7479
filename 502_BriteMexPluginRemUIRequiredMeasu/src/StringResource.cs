/*
 * Looks up the required-measurement tab's texts by key in the assembly's embedded resources. The
 * resource manager is created on first use and then reused.
 */
namespace BriteMex.Plugin.Rem.UI.RequiredMeasurements
{
    /// <summary>
    /// The required-measurement tab's texts (StringResource.resx beside this file).
    /// </summary>
    internal class StringResource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The manager is created on the first access and stored for all later lookups.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("BriteMex.Plugin.Rem.UI.RequiredMeasurements.StringResource", typeof(StringResource).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string Pmm
        {
            // GetString uses the current UI culture and returns null for a missing key.
            get { return ResourceManager.GetString("Pmm"); }
        }

        internal static string anySoundString
        {
            get { return ResourceManager.GetString("anySoundString"); }
        }
    }
}
