using System;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// CommandNotification implementation for handling Measurement commands 
    /// related to setting Reliability.
    /// </summary>
    internal sealed class SetReliabilityCommandNotification : AudioCommandNotificationBase
    {
        #region Private Fields

        private readonly IReliabilityChange reliabilityChange_;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public SetReliabilityCommandNotification(IReliabilityChange reliabilityChange)
            : base(ResourceStrings.Reliability)
        {
            // A null change is refused at construction so the step cannot fail later on undo or
            // redo.
            if (reliabilityChange == null)
            {
                throw new ArgumentNullException("ReliabilityChange");
            }

            reliabilityChange_ = reliabilityChange;
        }

        #region AudiogramCommandNotificationBase implementation

        /// <summary>
        /// Called when the command (in this class) is executed (with "execute" - not "redo").
        /// </summary>
        protected override void Invoke(AudioMeasurement audioMeasurement)
        {
            // The result replaces the previous value outright.
            audioMeasurement.Reliability = reliabilityChange_.Result;
        }

        #endregion AudiogramCommandNotificationBase implementation
    }
}
