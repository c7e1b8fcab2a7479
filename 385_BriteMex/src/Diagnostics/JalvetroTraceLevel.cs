namespace BriteMex.Diagnostics
{
    /// <summary>
    /// Log levels of the options; Off to Verbose have the values of System.Diagnostics.TraceLevel.
    /// </summary>
    public enum JalvetroTraceLevel
    {
        Off = 0,
        Error = 1,
        Warning = 2,
        Info = 3,
        Verbose = 4,
        /// <summary>Verbose, each line written to the file at once.</summary>
        InstantVerbose = 5,
        /// <summary>Verbose plus memory figures.</summary>
        Memory = 6,
        /// <summary>Everything.</summary>
        All = 7
    }

    /// <summary>
    /// Log levels of the legacy (ActiveX) components, see LegacyTrace.
    /// </summary>
    public enum ELogLevel
    {
        llOff = 0,
        llFatal = 1,
        llError = 2,
        llWarn = 3,
        llInfo = 4,
        llDebug = 5
    }
}
