/*
 * Gives typed access to the strings in the NorvoVex.StringResource resources of this assembly,
 * through one ResourceManager built on first use. GetString looks a name up for the current UI
 * culture.
 */
namespace NorvoVex
{
    using System.Resources;

    /// <summary>
    /// The texts of StringResource.resx.
    /// </summary>
    internal class StringResource
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("NorvoVex.StringResource", typeof(StringResource).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string MultipleZipFilesNotAllowed
        {
            get { return ResourceManager.GetString("MultipleZipFilesNotAllowed"); }
        }
    }
}
