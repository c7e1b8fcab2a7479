/*
 * Gives the assembly's audiometry screens their localized texts through one lazily created
 * ResourceManager over the embedded StringResource resources. Each string property performs a
 * fresh lookup on every read, so the text follows the current UI culture at the moment it is
 * accessed. The three image properties allocate a new Bitmap on every read, which the caller then
 * owns and should dispose.
 */
namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The texts of the audiometry screens of this assembly (StringResource.resx beside this file). The
    /// pictures are blank placeholders of their size: they are in no folder.
    /// </summary>
    internal class StringResource
    {
        /// <summary>
        /// Null until the first read of ResourceManager; after that, every property shares this one
        /// instance.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// The first read is not synchronized, so concurrent first reads may each build a manager
        /// and the last assignment wins; all instances read the same resources.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // ReferenceEquals compares the reference directly, independent of any operator
                // overloads.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must equal the manifest name of the embedded resources,
                    // namespace included; otherwise the first GetString throws
                    // MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager("BriteMex.Plugin.Aud.UI.StringResource", typeof(StringResource).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Every string property below follows this pattern. There is no caching, and GetString
        /// returns null when the key exists neither in the current UI culture nor in the neutral
        /// resources.
        /// </summary>
        internal static string AC
        {
            get { return ResourceManager.GetString("AC"); }
        }

        internal static string AbrHeadLine
        {
            get { return ResourceManager.GetString("AbrHeadLine"); }
        }

        internal static string Aided1
        {
            get { return ResourceManager.GetString("Aided1"); }
        }

        internal static string Aided2
        {
            get { return ResourceManager.GetString("Aided2"); }
        }

        internal static string AssrHeadLine
        {
            get { return ResourceManager.GetString("AssrHeadLine"); }
        }

        internal static string BC
        {
            get { return ResourceManager.GetString("BC"); }
        }

        internal static string Binaural
        {
            get { return ResourceManager.GetString("Binaural"); }
        }

        internal static string CH1
        {
            get { return ResourceManager.GetString("CH1"); }
        }

        internal static string CH2
        {
            get { return ResourceManager.GetString("CH2"); }
        }

        /// <summary>
        /// Lookups are case-sensitive by default, so each property's key must be spelled exactly as
        /// in the resources.
        /// </summary>
        internal static string Cancel
        {
            get { return ResourceManager.GetString("Cancel"); }
        }

        internal static string ClickBackToRetry
        {
            get { return ResourceManager.GetString("ClickBackToRetry"); }
        }

        internal static string CompareSelectAC
        {
            get { return ResourceManager.GetString("CompareSelectAC"); }
        }

        internal static string CompareSelectAided1
        {
            get { return ResourceManager.GetString("CompareSelectAided1"); }
        }

        internal static string CompareSelectAided2
        {
            get { return ResourceManager.GetString("CompareSelectAided2"); }
        }

        internal static string CompareSelectAll
        {
            get { return ResourceManager.GetString("CompareSelectAll"); }
        }

        internal static string CompareSelectBC
        {
            get { return ResourceManager.GetString("CompareSelectBC"); }
        }

        internal static string CompareSelectSF
        {
            get { return ResourceManager.GetString("CompareSelectSF"); }
        }

        internal static string CompareSelectUnaided
        {
            get { return ResourceManager.GetString("CompareSelectUnaided"); }
        }

        /// <summary>
        /// Returned unformatted; any placeholders in the resource text are left for the caller to
        /// fill.
        /// </summary>
        internal static string DeleteAllAt
        {
            get { return ResourceManager.GetString("DeleteAllAt"); }
        }

        internal static string Dot
        {
            get { return ResourceManager.GetString("Dot"); }
        }

        internal static string DuplicateClientId
        {
            get { return ResourceManager.GetString("DuplicateClientId"); }
        }

        internal static string EarL
        {
            get { return ResourceManager.GetString("EarL"); }
        }

        internal static string EarR
        {
            get { return ResourceManager.GetString("EarR"); }
        }

        internal static string EraConversionDialogHeader
        {
            get { return ResourceManager.GetString("EraConversionDialogHeader"); }
        }

        internal static string EraErrorLabel
        {
            get { return ResourceManager.GetString("EraErrorLabel"); }
        }

        internal static string ErrorMsgboxABREntry
        {
            get { return ResourceManager.GetString("ErrorMsgboxABREntry"); }
        }

        internal static string Help
        {
            get { return ResourceManager.GetString("Help"); }
        }

        /// <summary>
        /// Like the other unit and symbol texts, this comes from the resources rather than a
        /// literal, so a culture may replace it.
        /// </summary>
        internal static string Hz
        {
            get { return ResourceManager.GetString("Hz"); }
        }

        internal static string InvalidId
        {
            get { return ResourceManager.GetString("InvalidId"); }
        }

        internal static string Left
        {
            get { return ResourceManager.GetString("Left"); }
        }

        internal static string MCL
        {
            get { return ResourceManager.GetString("MCL"); }
        }

        internal static string MaDisabled
        {
            get { return ResourceManager.GetString("MaDisabled"); }
        }

        internal static string Mask
        {
            get { return ResourceManager.GetString("Mask"); }
        }

        internal static string Minus
        {
            get { return ResourceManager.GetString("Minus"); }
        }

        internal static string NoSignal
        {
            get { return ResourceManager.GetString("NoSignal"); }
        }

        internal static string Ok
        {
            get { return ResourceManager.GetString("Ok"); }
        }

        internal static string Plus
        {
            get { return ResourceManager.GetString("Plus"); }
        }

        internal static string Right
        {
            get { return ResourceManager.GetString("Right"); }
        }

        internal static string SF
        {
            get { return ResourceManager.GetString("SF"); }
        }

        internal static string SetupSubjectList
        {
            get { return ResourceManager.GetString("SetupSubjectList"); }
        }

        internal static string Stim
        {
            get { return ResourceManager.GetString("Stim"); }
        }

        internal static string Stim2
        {
            get { return ResourceManager.GetString("Stim2"); }
        }

        internal static string SwapAllEarDataWarning
        {
            get { return ResourceManager.GetString("SwapAllEarDataWarning"); }
        }

        internal static string SwapEarDataWarning
        {
            get { return ResourceManager.GetString("SwapEarDataWarning"); }
        }

        /// <summary>
        /// The text is whatever the resource holds for the current culture; the property itself
        /// applies no range or formatting.
        /// </summary>
        internal static string TSEditOutOfRange
        {
            get { return ResourceManager.GetString("TSEditOutOfRange"); }
        }

        internal static string Threshold
        {
            get { return ResourceManager.GetString("Threshold"); }
        }

        internal static string UCL
        {
            get { return ResourceManager.GetString("UCL"); }
        }

        internal static string Unmasked
        {
            get { return ResourceManager.GetString("Unmasked"); }
        }

        internal static string UpgradeCompleted
        {
            get { return ResourceManager.GetString("UpgradeCompleted"); }
        }

        internal static string UpgradeFirmware
        {
            get { return ResourceManager.GetString("UpgradeFirmware"); }
        }

        /// <summary>
        /// A new 16 by 16 Bitmap on each read, so two reads never return the same object.
        /// </summary>
        internal static global::System.Drawing.Bitmap Warning_img
        {
            get { return new global::System.Drawing.Bitmap(16, 16); }
        }

        /// <summary>
        /// The leading underscore keeps these names valid C# identifiers, which cannot begin with a
        /// digit. Both return a fresh 24 by 24 Bitmap per read.
        /// </summary>
        internal static global::System.Drawing.Bitmap _24_Masking_OFF
        {
            get { return new global::System.Drawing.Bitmap(24, 24); }
        }

        internal static global::System.Drawing.Bitmap _24_Masking_ON
        {
            get { return new global::System.Drawing.Bitmap(24, 24); }
        }

        /// <summary>
        /// The key differs from "DB" or "db" only in case, and the lookup will not match those
        /// spellings.
        /// </summary>
        internal static string dB
        {
            get { return ResourceManager.GetString("dB"); }
        }

        /// <summary>
        /// This is the last string lookup; like the others, it yields null if the key is missing
        /// from every culture.
        /// </summary>
        internal static string strEHL
        {
            get { return ResourceManager.GetString("strEHL"); }
        }
    }
}
