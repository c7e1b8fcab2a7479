namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// IsTestRunning treats WaitingForUser, RunningSingle and RunningMulti as running.
    /// </summary>
    public enum BekesyTestState
    {
        /// <summary>
        /// No test subsystem loaded, no MaximumOutput data
        /// </summary>
        Inactive,

        /// <summary>
        /// Test subsystem loaded, no test running
        /// </summary>
        ReadyToStart,

        /// <summary>
        /// RESERVED STATE FOR INTERNAL USE ONLY (Should not be used by external test handlers).
        /// </summary>
        WaitingForUser,

        /// <summary>
        /// Normal operation test running
        /// </summary>
        RunningSingle,

        /// <summary>
        /// Multi-frequency operation test running
        /// </summary>
        RunningMulti,
        // Names 423 uses (other version)
        Idle = 12288, Paused = 12289, TestRunning = 12290, TestRunningSingleFrequency = 12291,
        // Name 432 uses (other version): the test level got too loud, the user is asked to restart or abort
        TooLoud = 28672,
        // Names 433's Bekesy channel panel uses (other version): playing one frequency / many frequencies as
        // 423 starts them; Running (a label of its own in the same switch) gets a code of its own
        PlayingOne = TestRunningSingleFrequency, PlayingMany = TestRunning, Running = 28673
    }
}

namespace BriteMex.Plugin.Aud.Logic
{
    public static class BekesyTestStateExtensions
    {
        /// <summary>True while a Bekesy test plays (one frequency or several).</summary>
        public static bool IsTestRunning(this BekesyTestState state)
        {
            return state == BekesyTestState.RunningSingle || state == BekesyTestState.RunningMulti || state == BekesyTestState.TestRunning
                || state == BekesyTestState.TestRunningSingleFrequency || state == BekesyTestState.Running;
        }
    }
}
