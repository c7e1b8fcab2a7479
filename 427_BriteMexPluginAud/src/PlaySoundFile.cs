namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Aud.Lib may have to control the stimulus player including stopping and resuming.
    /// This class can be used to control stopping (and later resuming) the stimulus player.
    /// </summary>
    public class PlaySoundFile
    {
        private MeasurementState state;
        private int startPosition;
        private int duration;

        /// <summary>
        /// Initialises a new instance of the PlaySoundFile class.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <param name="startPosition">The start position.</param>
        /// <param name="duration">The duration.</param>
        public PlaySoundFile(MeasurementState state, int startPosition, int duration)
        {
            this.state = state;
            this.startPosition = startPosition;
            this.duration = duration;
        }

        /// <summary>
        /// Gets the state.
        /// </summary>
        public MeasurementState State
        {
            get { return state; }
        }

        /// <summary>
        /// Gets the start position.
        /// </summary>
        public int StartPosition
        {
            get { return startPosition; }
        }

        /// <summary>
        /// Gets the duration.
        /// </summary>
        public int Duration
        {
            get { return duration; }
        }
    }
}
