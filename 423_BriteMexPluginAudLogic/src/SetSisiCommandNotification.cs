/*
 * Applies one SISI change to the audiogram of the ear derived from the change's first signal
 * output. Curve entries are keyed by frequency cast to int. A store therefore removes any point at
 * that frequency before checking capacity and adding the new point. SelectMeasCond clears that
 * ear's data but keeps its comment.
 */
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// CommandNotification implementation for handling Measurement commands 
    /// related to setting SISI audiogram data.
    /// </summary>
    internal sealed class SetSisiCommandNotification : AudioCommandNotificationBase
    {
        #region Private Fields

        private readonly SisiDataChange sisiDataChange_;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public SetSisiCommandNotification(SisiDataChange sisiDataChange)
            : base((sisiDataChange.DataModifyType == DataModifyType.Store) ? ResourceStrings.StoreSisi : ((sisiDataChange.DataModifyType == DataModifyType.Delete) ? ResourceStrings.DeleteSisi : ResourceStrings.DeleteSisiCurve))
        {
            sisiDataChange_ = sisiDataChange;
        }

        #region AudiogramCommandNotificationBase implementation

        /// <summary>
        /// Called when the command (in this class) is executed (with "execute" - not "redo").
        /// </summary>
        protected override void Invoke(AudioMeasurement audioMeasurement)
        {
            // Every case works on this one ear only; the other ear's audiogram is never touched.
            EarStates ear = MeasCondHelper.GetSide(sisiDataChange_.MeasCond.SignalOutput1);

            switch (sisiDataChange_.DataModifyType)
            {
                case DataModifyType.Store:
                    audioMeasurement.SisiAudiograms[ear].MeasCond = new MeasCond(sisiDataChange_.MeasCond);
                    // The removal happens before the capacity test, so on a full curve a point can
                    // still be replaced at a frequency it already holds. A throw leaves the new
                    // MeasCond and the removal in place.
                    audioMeasurement.SisiAudiograms[ear].Curve.Remove((int)sisiDataChange_.SisiPoint.Freq1.Value);
                    if (audioMeasurement.SisiAudiograms[ear].Curve.Count >= audioMeasurement.SisiAudiograms[ear].Curve.MaxCount)
                    {
                        throw new System.OutOfMemoryException(ResourceStrings.MaxNoOfPointsReached);
                    }
                    // The key is the same int frequency that Delete uses, so a later delete at
                    // this frequency finds this point.
                    audioMeasurement.SisiAudiograms[ear].Curve.Add((int)sisiDataChange_.SisiPoint.Freq1.Value, sisiDataChange_.SisiPoint);
                    break;
                case DataModifyType.Delete:
                    audioMeasurement.SisiAudiograms[ear].Curve.Remove((int)sisiDataChange_.SisiPoint.Freq1.Value);
                    break;
                case DataModifyType.Modify:
                    break;
                case DataModifyType.SelectMeasCond:
                    audioMeasurement.SisiAudiograms[ear].ClearEverythingButComment();
                    break;
            }
        }

        #endregion AudiogramCommandNotificationBase implementation
    }
}
