using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.Presentation
{
    /// <summary>
    /// What a PlayButtonVm is made with: the state the button shows when idle, whether it starts a
    /// sequence, and whether it handles the reflex measurement pause (reflex threshold only).
    /// </summary>
    public class PlayButtonVmConstructorInfo
    {
        public PlayButtonVmConstructorInfo(PlayButtonStateEnum initButtonState = PlayButtonStateEnum.Play, bool isSequence = false, bool isPassFailMeasurement = false, bool handleReflexMeasurementPaused = false)
        {
            InitButtonState = initButtonState;
            IsSequence = isSequence;
            IsPassFailMeasurement = isPassFailMeasurement;
            HandleReflexMeasurementPaused = handleReflexMeasurementPaused;
        }

        public PlayButtonStateEnum InitButtonState { get; private set; }

        public bool IsSequence { get; private set; }

        public bool IsPassFailMeasurement { get; private set; }

        public bool HandleReflexMeasurementPaused { get; private set; }

        /// <summary>
        /// The reflex threshold button runs a threshold search (a sequence) and answers the pause
        /// the search makes.
        /// </summary>
        public static PlayButtonVmConstructorInfo GetInfoForReflexThreshold(PlayButtonStateEnum initButtonState)
        {
            return new PlayButtonVmConstructorInfo(initButtonState, false, false, true);
        }
    }
}
