using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// CommandNotification implementation for handling Measurement commands 
    /// related to setting DLI audiogram comments.
    /// </summary>
    internal sealed class SetDliCommentCommandNotification : AudioCommandNotificationBase
    {
        #region Private Fields

        private readonly DLIDataChange dliDataChange_;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public SetDliCommentCommandNotification(DLIDataChange dliDataChange)
            : base(ResourceStrings.ChangeDliComment)
        {
            dliDataChange_ = dliDataChange;
        }

        #region AudiogramCommandNotificationBase implementation

        /// <summary>
        /// Called when the command (in this class) is executed (with "execute" - not "redo").
        /// </summary>
        protected override void Invoke(AudioMeasurement audioMeasurement)
        {
            // Both ears' comments are set together, so this single step restores both on undo.
            audioMeasurement.DLIAudiograms[EarStates.Left].Comment = dliDataChange_.Comments.Left;
            audioMeasurement.DLIAudiograms[EarStates.Right].Comment = dliDataChange_.Comments.Right;
        }

        #endregion AudiogramCommandNotificationBase implementation
    }
}
