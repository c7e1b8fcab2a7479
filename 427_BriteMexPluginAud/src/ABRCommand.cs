namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// The argument of the StoreABRData control panel command: an ABR threshold point picked on the
    /// tone view (430 ToneView) for one ear, stored by 432 StoreABRData.
    /// </summary>
    public class ABRCommand
    {
        public ABRCommand(EarStates ear, TonePoint tonePoint)
        {
            Ear = ear;
            TonePoint = tonePoint;
        }

        /// <summary>
        /// The ear the point is stored for.
        /// </summary>
        public EarStates Ear { get; private set; }

        /// <summary>
        /// Frequency and intensity of the point.
        /// </summary>
        public TonePoint TonePoint { get; private set; }
    }
}
