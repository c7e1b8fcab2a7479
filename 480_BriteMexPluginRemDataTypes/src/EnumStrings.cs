// The REM data types' display texts (EnumStrings.resx), read by name as the StronglyTypedResourceBuilder class would.
namespace BriteMex.Plugin.Rem.DataTypes
{
    /// <summary>
    /// Every property looks up the resource whose key equals its own name. If a property is renamed
    /// without its entry in the resource file, GetString returns null for it.
    /// </summary>
    internal class EnumStrings
    {
        /// <summary>
        /// Null until ResourceManager is first read.
        /// </summary>
        static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            // On first use it is created from the embedded resource with this base name in this
            // assembly. If that name does not match the embedded one, lookups throw
            // MissingManifestResourceException.
            get { return resourceMan ?? (resourceMan = new System.Resources.ResourceManager("BriteMex.Plugin.Rem.DataTypes.EnumStrings", typeof(EnumStrings).Assembly)); }
        }

        /// <summary>
        /// Null by default, and then GetString uses the current UI culture. Setting it switches all
        /// the texts below at once, and keys missing in that culture fall back to the neutral
        /// resources.
        /// </summary>
        internal static System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// The text is looked up on every access and not cached, so a change of Culture applies
        /// from the next read.
        /// </summary>
        internal static string Custom { get { return ResourceManager.GetString("Custom", Culture); } }
        internal static string CustomAverageRECD { get { return ResourceManager.GetString("CustomAverageRECD", Culture); } }
        internal static string DSL4 { get { return ResourceManager.GetString("DSL4", Culture); } }
        internal static string DSL5 { get { return ResourceManager.GetString("DSL5", Culture); } }
        internal static string EnteredReur { get { return ResourceManager.GetString("EnteredReur", Culture); } }
        internal static string Kemar { get { return ResourceManager.GetString("Kemar", Culture); } }
        internal static string Manual { get { return ResourceManager.GetString("Manual", Culture); } }
        internal static string MeasuredRECD { get { return ResourceManager.GetString("MeasuredRECD", Culture); } }
        internal static string MeasuredReur { get { return ResourceManager.GetString("MeasuredReur", Culture); } }
        internal static string NAL1 { get { return ResourceManager.GetString("NAL1", Culture); } }
        internal static string NAL2 { get { return ResourceManager.GetString("NAL2", Culture); } }
        internal static string Predicted { get { return ResourceManager.GetString("Predicted", Culture); } }
        internal static string PredictedCustom { get { return ResourceManager.GetString("PredictedCustom", Culture); } }
        internal static string PredictedDsl { get { return ResourceManager.GetString("PredictedDsl", Culture); } }
        internal static string PredictedDsl4 { get { return ResourceManager.GetString("PredictedDsl4", Culture); } }
        internal static string PredictedNalNl1 { get { return ResourceManager.GetString("PredictedNalNl1", Culture); } }
        internal static string PredictedNalNl2 { get { return ResourceManager.GetString("PredictedNalNl2", Culture); } }
    }
}
