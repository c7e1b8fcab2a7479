namespace BriteMex.Plugin.Hit.Logic.Configuration
{
    /// <summary>
    /// Unspecified = 0 is the default value for an uninitialised field.
    /// </summary>
    public enum ViewOptionsId
    {
        Unspecified = 0,
        StdTmFreqRespSplRange = 1,
        StdTmFreqRespGainOffset = 2,
        StdTmIoOutputSplRange = 3
    }
}
