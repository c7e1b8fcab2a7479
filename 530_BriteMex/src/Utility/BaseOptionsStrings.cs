/*
 * Loads on first use the validation texts of the option base classes from this assembly's
 * BaseOptionsStrings table, always in the current UI culture.
 */
using System.Resources;

namespace BriteMex.Utility
{
    /// <summary>
    /// Texts of the option base classes (BaseOptionsStrings.resx).
    /// </summary>
    internal static class BaseOptionsStrings
    {
        private static ResourceManager resourceManager;

        /// <summary>
        /// Created on first access and then reused by every string property below.
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                    resourceManager = new ResourceManager("BriteMex.Utility.BaseOptionsStrings", typeof(BaseOptionsStrings).Assembly);
                return resourceManager;
            }
        }

        /// <summary>
        /// Each property looks its text up again on every read, so a change of UI culture is picked
        /// up right away.
        /// </summary>
        internal static string strStringTooLong { get { return ResourceManager.GetString("strStringTooLong"); } }
        internal static string StringLength { get { return ResourceManager.GetString("StringLength"); } }
        internal static string MinMax { get { return ResourceManager.GetString("MinMax"); } }
        internal static string OnlyFollowingValuesAllowed { get { return ResourceManager.GetString("OnlyFollowingValuesAllowed"); } }
    }
}
