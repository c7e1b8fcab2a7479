/*
 * Gives the TE screen its localized texts through a lazily built ResourceManager that is kept for
 * later calls. This works like the SE screen's resources but reads its own resource set, and it
 * holds a Culture that is separate from the SE one.
 */
namespace BriteMex.Plugin.Oae.UI.Te
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The texts of the TE screen, read from StringResources.resx.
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
                    // Reads the TE resource set. A base name that does not match the embedded
                    // resource makes lookups throw.
                    resourceMan = new ResourceManager("BriteMex.Plugin.Oae.UI.Te.StringResources", typeof(StringResources).Assembly);
                }

                return resourceMan;
            }
        }

        /// <summary>
        /// While this is null, every lookup follows the thread's current UI culture. Setting it
        /// changes all texts of this class at once.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property fetches its key fresh on every read. GetString returns null when neither
        /// the requested culture nor the neutral resources contain the key.
        /// </summary>
        internal static string strClipboardMode
        {
            get { return ResourceManager.GetString("strClipboardMode", Culture); }
        }

        internal static string strDb
        {
            get { return ResourceManager.GetString("strDb", Culture); }
        }

        internal static string strMeatalContaminationAdviseAutomatic
        {
            get { return ResourceManager.GetString("strMeatalContaminationAdviseAutomatic", Culture); }
        }

        internal static string strMeatalContaminationAdviseLowerLevel
        {
            get { return ResourceManager.GetString("strMeatalContaminationAdviseLowerLevel", Culture); }
        }

        internal static string strMeatalContaminationAdviseNonLinear
        {
            get { return ResourceManager.GetString("strMeatalContaminationAdviseNonLinear", Culture); }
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
