using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// CommandNotification implementation for handling Measurement commands 
    /// related to setting SISI audiogram comments.
    /// </summary>
    internal sealed class SetSisiCommentCommandNotification : AudioCommandNotificationBase
    {
        #region Private Fields

        private readonly SisiDataChange sisiDataChange_;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public SetSisiCommentCommandNotification(SisiDataChange sisiDataChange)
            : base(ResourceStrings.ChangeSisiComment)
        {
            sisiDataChange_ = sisiDataChange;
        }

        #region AudiogramCommandNotificationBase implementation

        /// <summary>
        /// Called when the command (in this class) is executed (with "execute" - not "redo").
        /// </summary>
        protected override void Invoke(AudioMeasurement audioMeasurement)
        {
            // Both ears' comments are set together, so this single step restores both on undo.
            audioMeasurement.SisiAudiograms[EarStates.Left].Comment = sisiDataChange_.Comments.Left;
            audioMeasurement.SisiAudiograms[EarStates.Right].Comment = sisiDataChange_.Comments.Right;
        }

        #endregion AudiogramCommandNotificationBase implementation
    }
}
