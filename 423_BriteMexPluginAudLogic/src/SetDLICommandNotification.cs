/*
 * Applies one DLI change to the audiogram of the ear given by the change's first signal output.
 * Points are keyed by their frequency cast to int, so a store removes any point at that frequency
 * and then adds the new one. SelectMeasCond clears the ear's data except its comment.
 */
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.Data;
using System.Collections.Generic;
using System;
namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// CommandNotification implementation for handling Measurement commands 
    /// related to setting DLI audiogram data.
    /// </summary>
    internal sealed class SetDLICommandNotification : AudioCommandNotificationBase
    {
        #region Private Fields

        private readonly DLIDataChange dliDataChange_;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public SetDLICommandNotification(DLIDataChange dliDataChange)
            : base((dliDataChange.DataModifyType == DataModifyType.Store) ? ResourceStrings.StoreDLI : ((dliDataChange.DataModifyType == DataModifyType.Delete) ? ResourceStrings.DeleteDLI : ResourceStrings.DeleteDLICurve))
        {
            dliDataChange_ = dliDataChange;
        }

        #region AudiogramCommandNotificationBase implementation

        /// <summary>
        /// Called when the command (in this class) is executed (with "execute" - not "redo").
        /// </summary>
        protected override void Invoke(AudioMeasurement audioMeasurement)
        {
			// The ear comes from the signal output, so every case, Delete included, touches only
			// that ear's audiogram.
			EarStates ear = MeasCondHelper.GetSide(dliDataChange_.MeasCond.SignalOutput1);
			switch (dliDataChange_.DataModifyType)
			{
                case DataModifyType.Store:
				    audioMeasurement.DLIAudiograms[ear].MeasCond = new MeasCond(dliDataChange_.MeasCond);
				    // Removing the old point before the capacity test lets a point at an existing
				    // frequency be replaced on a full curve. If the test then throws, the new
				    // MeasCond and the removal have already taken effect.
				    audioMeasurement.DLIAudiograms[ear].Curve.Remove((int)dliDataChange_.DLIPoint.Freq1.Value);
				    if (audioMeasurement.DLIAudiograms[ear].Curve.Count >= audioMeasurement.DLIAudiograms[ear].Curve.MaxCount)
				    {
					    throw new System.OutOfMemoryException(ResourceStrings.MaxNoOfPointsReached);
				    }
				    audioMeasurement.DLIAudiograms[ear].Curve.Add((int)dliDataChange_.DLIPoint.Freq1.Value, dliDataChange_.DLIPoint);
				    break;
			    case DataModifyType.Delete:
				    audioMeasurement.DLIAudiograms[ear].Curve.Remove((int)dliDataChange_.DLIPoint.Freq1.Value);
				    break;
                case DataModifyType.Modify:
                    // Modify changes nothing; its label from the constructor is the curve-delete
                    // text.
                    break;
			    case DataModifyType.SelectMeasCond:
                    audioMeasurement.DLIAudiograms[ear].ClearEverythingButComment();
				    break;
            }
        }

        #endregion AudiogramCommandNotificationBase implementation
    }
}
