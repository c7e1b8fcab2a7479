/*
 * Applies one ABLB change to the measurement's single ABLB audiogram when the command runs. The
 * constructor picks the command's label from the change type, and Invoke branches on that same
 * type to store, remove or drop points. A store from the opposite side first swaps the paired
 * intensities of every existing point.
 */
using System;
using System.Collections.Generic;

using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// CommandNotification implementation for handling Measurement commands 
    /// related to setting ABLB audiogram data.
    /// </summary>
    internal sealed class SetABLBCommandNotification : AudioCommandNotificationBase
    {
        #region Private Fields

        /// <summary>
        /// Read on every Invoke; the constructor already dereferences it for the label, so a null
        /// change fails at construction.
        /// </summary>
        private readonly ABLBDataChange ablbDataChange_;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public SetABLBCommandNotification(ABLBDataChange ablbDataChange)
            : base((ablbDataChange.DataModifyType == DataModifyType.Store) ? ResourceStrings.StoreABLB : ((ablbDataChange.DataModifyType == DataModifyType.Delete) ? ResourceStrings.DeleteABLB : ResourceStrings.DeleteABLBCurve))
        {
            ablbDataChange_ = ablbDataChange;
        }

        #region AudiogramCommandNotificationBase implementation

        /// <summary>
        /// Called when the command (in this class) is executed (with "execute" - not "redo").
        /// </summary>
        protected override void Invoke(AudioMeasurement audioMeasurement)
        {
            switch (ablbDataChange_.DataModifyType)
            {
                case DataModifyType.Store:
                    // The limit is checked before any swap or MeasCond change, so a rejected store
                    // leaves the audiogram untouched.
                    if (audioMeasurement.ABLBAudiogram.Count >= audioMeasurement.ABLBAudiogram.MaxCount)
                    {
                        throw new System.OutOfMemoryException(ResourceStrings.MaxNoOfPointsReached);
                    }

                    // Reverse the intensities if side of store audiogram is opposite the side of the existing one
                    if (audioMeasurement.ABLBAudiogram.MeasCond != null
                        && MeasCondHelper.GetSide(audioMeasurement.ABLBAudiogram.MeasCond) != MeasCondHelper.GetSide(ablbDataChange_.MeasCond))
                    {
                        foreach (TonePointList list in audioMeasurement.ABLBAudiogram.Curves.Values)
                        {
                            // The points are copied out first so the list is not changed while it
                            // is being enumerated; each point is then swapped and added back.
                            List<TonePoint> list_ = new List<TonePoint>();
                            foreach (TonePoint tp in list)
                            {
                                list_.Add(tp);
                            }
                            list.Clear();
                            foreach (TonePoint tp in list_)
                            {
                                // Example: a point with Intensity1 40 and Intensity2 55 ends up
                                // with 55 and 40, matching the side of the incoming condition.
                                short? temp = tp.Intensity1;
                                tp.Intensity1 = tp.Intensity2;
                                tp.Intensity2 = temp;
                                list.Add(tp);
                            }
                        }
                    }

                    // Make sure it belongs to the correct measurement
                    audioMeasurement.ABLBAudiogram.MeasCond = new MeasCond(ablbDataChange_.MeasCond);
                    audioMeasurement.ABLBAudiogram.Add(ablbDataChange_.TonePoint);
                    break;

                case DataModifyType.Delete:
                    // Intensity1 and Intensity2 are nullable and read with .Value, so a delete
                    // missing either throws before anything is removed.
                    audioMeasurement.ABLBAudiogram.RemovePointPair((int)ablbDataChange_.TonePoint.Freq1.Value, (int)ablbDataChange_.TonePoint.Intensity1.Value, (int)ablbDataChange_.TonePoint.Intensity2.Value);
                    break;

                case DataModifyType.Modify:
                    // Modify makes no change here, yet its label is the curve-delete text, because
                    // the constructor only tests for Store and Delete.
                    break;
                case DataModifyType.SelectMeasCond:
                    // SelectMeasCond removes by frequency alone, ignoring the intensities that
                    // Delete matches on.
                    audioMeasurement.ABLBAudiogram.RemoveFrequency((int)ablbDataChange_.TonePoint.Freq1.Value);
                    break;
            }
        }

        #endregion AudiogramCommandNotificationBase implementation
    }
}
