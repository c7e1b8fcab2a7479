using System;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// CommandNotification implementation for handling Measurement commands 
    /// related to setting Weber.
    /// </summary>
    internal sealed class SetWeberCommandNotification : AudioCommandNotificationBase
    {
        #region Private Fields

        private readonly IWeberChange weberChange_;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public SetWeberCommandNotification(IWeberChange weberChange)
            : base(ResourceStrings.Weber)
        {
            // A null change is refused at construction so the step cannot fail later on undo or
            // redo.
            if (weberChange == null)
            {
                throw new ArgumentNullException("WeberChange");
            }

            weberChange_ = weberChange;
        }

        #region AudiogramCommandNotificationBase implementation

        /// <summary>
        /// Called when the command (in this class) is executed (with "execute" - not "redo").
        /// </summary>
        protected override void Invoke(AudioMeasurement audioMeasurement)
        {
            // One point is kept per whole frequency: a new frequency adds a point, an existing one
            // only gets its result replaced.
            if (audioMeasurement.WeberAudiogram.Curve.ContainsKey((int)weberChange_.Freq) == false)
            {
                audioMeasurement.WeberAudiogram.Curve.Add((int)weberChange_.Freq, new WeberPoint(weberChange_.Freq, weberChange_.Result));
            }
            else
            {
                audioMeasurement.WeberAudiogram.Curve[(int)weberChange_.Freq].Result = weberChange_.Result;
            }
        }

        #endregion AudiogramCommandNotificationBase implementation
    }
}
