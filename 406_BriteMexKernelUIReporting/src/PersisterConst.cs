namespace BriteMex.Kernel.UI.Reporting
{
    /// <summary>
    /// Prefixes of the option type names a report template asks for: "Config." reads the shared
    /// configuration, "User." the user settings.
    /// </summary>
    internal static class PersisterConst
    {
        internal const string OptionUserPrefix = "User.";
    }
}
