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
        StdTmIoOutputSplRange = 3,
        // names the report configuration (171) and the standard test screen (441) use; AllOptions
        // is the default id a whole-object change (Initialize, ReleaseEvents) is notified with
        AllOptions = Unspecified,
        FreqRespSplRange = StdTmFreqRespSplRange,
        FreqRespGainOffset = StdTmFreqRespGainOffset,
        IoOutSplRange = StdTmIoOutputSplRange
    }
}
