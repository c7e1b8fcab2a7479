namespace BriteMex.Plugin.Immittance.Logic
{
    /// <summary>
    /// The texts the logic shows itself (the plug-in's other texts are in its own resources).
    /// </summary>
    internal static class ResourceStrings
    {
        internal static string InvalidLicense
        {
            get { return "The test device has no valid licence."; }
        }
    }
}
