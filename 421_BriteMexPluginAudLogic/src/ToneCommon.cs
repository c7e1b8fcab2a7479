namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Values shared by the tone measurements of the audio device.
    /// </summary>
    internal static class ToneCommon
    {
        /// <summary>
        /// The intensity of a channel that presents no stimulus (its level is masked out); the
        /// drivers send it as "no level".
        /// </summary>
        public const short Masked = -32767;
    }
}
