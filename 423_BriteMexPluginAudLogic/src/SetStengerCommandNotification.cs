using System;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// CommandNotification implementation for handling Measurement commands 
    /// related to setting Stenger.
    /// </summary>
    internal sealed class SetStengerCommandNotification : AudioCommandNotificationBase
    {
        #region Private Fields

        private readonly IStengerChange stengerChange_;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public SetStengerCommandNotification(IStengerChange stengerChange)
            : base(ResourceStrings.Stenger)
        {
            // A null change is refused at construction so the step cannot fail later on undo or
            // redo.
            if (stengerChange == null)
            {
                throw new ArgumentNullException("StengerChange");
            }

            stengerChange_ = stengerChange;
        }

        #region AudiogramCommandNotificationBase implementation

        /// <summary>
        /// Called when the command (in this class) is executed (with "execute" - not "redo").
        /// </summary>
        protected override void Invoke(AudioMeasurement audioMeasurement)
        {
            // For tone
            if (stengerChange_ is StengerChangeTone)
            {
                audioMeasurement.StengerTone = stengerChange_.Result;
            }

            // For speech
            else if (stengerChange_ is StengerChangeSpeech)
            {
                audioMeasurement.StengerSpeech = stengerChange_.Result;
            }
        }

        #endregion AudiogramCommandNotificationBase implementation
    }
}
