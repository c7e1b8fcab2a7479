using System;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// CommandNotification implementation for handling Measurement commands 
    /// related to setting SimpleWeber.
    /// </summary>
    internal sealed class SetSimpleWeberCommandNotification : AudioCommandNotificationBase
    {
        #region Private Fields

        private readonly ISimpleWeberChange simpleWeberChange_;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public SetSimpleWeberCommandNotification(ISimpleWeberChange simpleWeberChange)
            : base(ResourceStrings.SimpleWeber)
        {
            // A null change is refused at construction so the step cannot fail later on undo or
            // redo.
            if (simpleWeberChange == null)
            {
                throw new ArgumentNullException("simpleWeberChange");
            }

            simpleWeberChange_ = simpleWeberChange;
        }
        #region AudiogramCommandNotificationBase implementation

        /// <summary>
        /// Called when the command (in this class) is executed (with "execute" - not "redo").
        /// </summary>
        protected override void Invoke(AudioMeasurement audioMeasurement)
        {
            // The result replaces the previous value outright.
            audioMeasurement.SimpleWeber = simpleWeberChange_.Result;
        }

        #endregion AudiogramCommandNotificationBase implementation
    }
}
