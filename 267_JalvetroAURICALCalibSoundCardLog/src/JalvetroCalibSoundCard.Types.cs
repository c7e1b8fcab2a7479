namespace Jalvetro.AURICALCalibSoundCard.Logic
{
    /// <summary>
    /// Possible errors of the system calibration
    /// </summary>
    public enum SystemCheckError
    {
        /// <summary>
        /// Invalid is -1 so that 0 can mean success.
        /// </summary>
        Invalid = -1,
        NoError = 0,
        Unknown = 1,
        Clipping = 2,
        NoMic = 3,
        MaxLoop = 4,
        Abort = 5,
        DiffNotApprov=6,
        // names the tray program (546) uses: no microphone; the level not reached within the loops
        MicrophoneFailure = NoMic, SoundSystemFailure = MaxLoop,
    };

    public enum PasswordValidationResult
    {
        ChangePassword = 0,
        PasswordAccepted = 1,
        PasswordRejected = 2,
        // names the tray program (546) uses: the first calibration sets a password
        FirstTimeCalibration = ChangePassword, Correct = PasswordAccepted, Incorrect = PasswordRejected
    }

    public enum MicStatus
    {
        None = 0,
        InProgress = 1,
        Failed = 2,
        OK = 3,
        // names the tray program (546) uses
        CalibOngoing = InProgress, Valid = OK, Error = Failed
    }
}
