namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// State of a running measurement
    /// </summary>
    public enum MeasurementState
    {
        /// <summary>
        /// Measurement is stopped
        /// </summary>
        Stop,

        /// <summary>
        /// Measurement is paused
        /// </summary>
        Pause,

        /// <summary>
        /// Measurement is running
        /// </summary>
        Run,
        // names the demo and manual devices use
        IDLE = Stop, Off = Stop, PLAYING = Run,
        // names of the version 424 uses
        Continuous = 12288, Idle = 12289,
        // names 423 uses (other version)
        Play = 12290, Pretone = 12291, Testing = 12292,
        // names the audiometer driver (413) uses
        Finished = 20480,
        PresentingPreviousData = 20481,
        // names the Itera/Xeta driver (418) uses
        NotInitialized = 20482,
        // names the audio device (421) uses
        Start = 20483,
        // names 432 uses: Playing as the demo devices' PLAYING; the QuickSIN and survey states (other version)
        Playing = Run, QuickSinMuted = 28672, QuickSinPaused = 28673, Surveying = 28674,
        // names 432's control panel, DLI and lip-read processes use (Inactive clears TestRunning, as Stop)
        Inactive = Stop, Paused = Pause, Running = Run,
        // the state 430's SISI player starts a measurement with (its stop sends Idle)
        Measure = Run,
        // Name 433's views use for the stopped state
        Stopped = Stop,
        // name 433's views use for the stopped state; the lip-reading view's states: Closed (no test
        // underway, the state it starts in) and Setting (a test underway between two sentences, as a pause)
        Closed = Stop, Setting = Pause,
        // the DLI timer's states: stimulus and recording (running), recording only (paused)
        StimulusAndRecord = Run, OnlyRecord = Pause
    }
}
