namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The outcome of loading the QuickSIN material configuration (QuickSINConfigReadingInfo
    /// turns each failure into its message): the registry key or its path value missing, the
    /// folder or file not found, or an exception.
    /// </summary>
    public enum QuickSINConfigReadingResult
    {
        Success,
        RegistryKeyNotFound,
        PathIsNull,
        PathNotFound,
        FileNotFound,
        ExceptionEncountered
    }
}
