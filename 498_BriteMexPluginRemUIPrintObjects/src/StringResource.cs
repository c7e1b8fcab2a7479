/*
 * Looks up the REM print objects' texts by key in the assembly's embedded resources. One shared
 * manager serves every property, and each property reads its text fresh on every access.
 */
namespace BriteMex.Plugin.Rem.UI.PrintObjects
{
    using System.Resources;

    /// <summary>The texts of the REM print objects (StringResource.resx).</summary>
    internal static class StringResource
    {
        /// <summary>
        /// The base name must match the embedded resource's full name. GetString answers in the
        /// current UI culture and returns null for a key it does not find.
        /// </summary>
        private static readonly ResourceManager resourceManager = new ResourceManager("BriteMex.Plugin.Rem.UI.PrintObjects.StringResource", typeof(StringResource).Assembly);

        /// <summary>
        /// Each property's key is the property's own name, so renaming a property and its resource
        /// entry must go together.
        /// </summary>
        internal static string FitNoneSelc => resourceManager.GetString("FitNoneSelc");
        internal static string StrSii => resourceManager.GetString("StrSii");
        internal static string dB => resourceManager.GetString("dB");
        internal static string dBA => resourceManager.GetString("dBA");
        internal static string strAverage => resourceManager.GetString("strAverage");
        internal static string strDifference => resourceManager.GetString("strDifference");
        internal static string strLeft => resourceManager.GetString("strLeft");
        internal static string strLoud => resourceManager.GetString("strLoud");
        internal static string strNA => resourceManager.GetString("strNA");
        internal static string strRight => resourceManager.GetString("strRight");
        internal static string strSoft => resourceManager.GetString("strSoft");
        internal static string strTableHL => resourceManager.GetString("strTableHL");
        internal static string strTableSPL => resourceManager.GetString("strTableSPL");
        internal static string strYAxeHLText => resourceManager.GetString("strYAxeHLText");
        internal static string strYAxeSplText => resourceManager.GetString("strYAxeSplText");
    }
}
