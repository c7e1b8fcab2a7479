using System;
using System.Linq;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// CommandNotification implementation for handling Measurement commands 
    /// related to setting speech audiogram descriptions.
    /// </summary>
    internal sealed class SetSpeechDescriptionNotification : AudioCommandNotificationBase
    {
        #region Private Fields

        private readonly ISpeechDescriptionChange speechDescriptionChange_;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public SetSpeechDescriptionNotification(ISpeechDescriptionChange speechDescriptionChange)
            : base(ResourceStrings.CommonDescriptionChange)
        {
            speechDescriptionChange_ = speechDescriptionChange;
        }

        #region AudiogramCommandNotificationBase implementation

        /// <summary>
        /// Called when the command (in this class) is executed (with "execute" - not "redo").
        /// </summary>
        protected override void Invoke(AudioMeasurement audioMeasurement)
        {
            // Matches on index alone, so with several measurements sharing an index only the first
            // gets the description.
            SpeechMeasurement speechMeasurement = audioMeasurement.Speech.SpeechMeasurements.Where(m => m.Index == speechDescriptionChange_.Id).FirstOrDefault();

            // No measurement with that id leaves everything unchanged.
            if (speechMeasurement != null)
            {
                speechMeasurement.Description = speechDescriptionChange_.Description;
            }
        }

        #endregion AudiogramCommandNotificationBase implementation
    }
}
