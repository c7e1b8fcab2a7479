/*
 * Names each phase of a test run: stopped, ready, a manual run, or one search or iteration stage
 * of the adaptive or non-adaptive procedure.
 */
namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>Where a loudness scaling test run stands.</summary>
    public enum TestHandlerState
    {
        Stopped, ReadyToRun, RunningManualTest,
        RunningAdaptivePreThrSearch, RunningAdaptiveThrSearch, RunningAdaptiveUclSearch, RunningAdaptiveMainIteration,
        RunningNonAdaptiveThrSearch, RunningNonAdaptiveUclSearch, RunningNonAdaptiveMainIteration
    }
}
