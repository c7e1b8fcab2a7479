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
        // aud-logic: names 423 uses (other version)
        Idle = 12288, Paused = 12289, TestRunning = 12290, TestRunningSingleFrequency = 12291,
        // aud-ui: name 432 uses (other version): the test level got too loud, the user is asked to restart or abort
        TooLoud = 28672
    }
}
