using System;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// CommandNotification implementation for handling Measurement commands 
    /// related to setting SetAudMethod.
    /// </summary>
    internal sealed class SetAudMethodCommandNotification : AudioCommandNotificationBase
    {
        #region Private Fields

        private readonly IAudMethodChange audMethodChange_;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public SetAudMethodCommandNotification(IAudMethodChange audMethodChange)
            : base(ResourceStrings.SetAudMethod)
        {
            // A null change is refused at construction so the step cannot fail later on undo or
            // redo.
            if (audMethodChange == null)
            {
                throw new ArgumentNullException("AudMethodChange");
            }

            audMethodChange_ = audMethodChange;
        }

        #region AudiogramCommandNotificationBase implementation

        /// <summary>
        /// Called when the command (in this class) is executed (with "execute" - not "redo").
        /// </summary>
        protected override void Invoke(AudioMeasurement audioMeasurement)
        {
            // The method is set as given, with no range check here.
            audioMeasurement.AudMethod = audMethodChange_.NewAudMethod;
        }

        #endregion AudiogramCommandNotificationBase implementation
    }
}
