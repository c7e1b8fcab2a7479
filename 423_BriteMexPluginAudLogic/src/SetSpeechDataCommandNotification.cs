/*
 * Applies one speech change to the measurement's speech measurements, taking a tabular or a
 * graphical path from the change's view mode. GetMeasurement identifies a measurement by its index
 * together with the change's type, side and aiding. A store reuses such a match, creates one under
 * a requested index, or creates one under the next free index. A tabular store replaces the whole
 * curve with one point. Graphical stores add points, and graphical deletes remove one point by its
 * first intensity, dropping the measurement once its curve is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Data.Audiogram.AudCommon;


namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// CommandNotification implementation for handling Measurement commands 
    /// related to setting speech audiogram data.
    /// </summary>
    internal sealed class SetSpeechDataCommandNotification : AudioCommandNotificationBase
    {
        #region Private Fields

        private readonly ISpeechDataChange speechDataChange_;
        /// <summary>
        /// Stamped into every point this command creates in place of the incoming point's own
        /// status.
        /// </summary>
        private readonly AmbientNoiseStatus ambientNoiseStatus_;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public SetSpeechDataCommandNotification(ISpeechDataChange speechDataChange, AmbientNoiseStatus ambientNoiseStatus)
            : base(ResourceStrings.StoreSpeech)
        {
            if (speechDataChange == null)
            {
                throw new ArgumentNullException("speechDataChange");
            }

            // Only a single ear is accepted, because GetMeasurement compares each measurement's
            // Side with this ear.
            if ((speechDataChange.Ear == EarStates.BothEars) || (speechDataChange.Ear == EarStates.Unknown))
            {
                throw new ArgumentOutOfRangeException("speechDataChange", "Ear cannot be " + speechDataChange.Ear);
            }

            // Required because every path in Invoke reads MeasCond.Index and copies the MeasCond
            // into new measurements.
            if (speechDataChange.MeasCond == null)
            {
                throw new ArgumentNullException("speechDataChange.MeasCond");
            }

            if (speechDataChange.MeasCond.SignalOutput1 == TSignalOutput.Unknown)
            {
                throw new ArgumentOutOfRangeException("speechDataChange.MeasCond.SignalOutput1", "SignalOutput1 cannot be Unknown");
            }

            speechDataChange_ = speechDataChange;
            ambientNoiseStatus_ = ambientNoiseStatus;

        }

        #region AudiogramCommandNotificationBase implementation

        /// <summary>
        /// Called when the command (in this class) is executed (with "execute" - not "redo").
        /// </summary>
        protected override void Invoke(AudioMeasurement audioMeasurement)
        {
            // A change with this Index is ignored entirely and the measurement stays unchanged.
            if (speechDataChange_.Index == -32767)
            {
                return;
            }

            // A view mode other than Tabular or Graphical also leaves the measurement unchanged.
            if (speechDataChange_.SpeechViewMode == MeasurementViewMode.Tabular)
            {
                ManageTabularSpeech(audioMeasurement.Speech);
            }
            else if (speechDataChange_.SpeechViewMode == MeasurementViewMode.Graphical)
            {
                ManageGraphicalSpeech(audioMeasurement.Speech);
            }
        }

        private void ManageTabularSpeech(SpeechMeasurementAll speechMeasurementAll)
        {
            IList<SpeechMeasurement> measurements = speechMeasurementAll.SpeechMeasurements;
            switch (speechDataChange_.DataModifyType)
            {
                case DataModifyType.Store:
                case DataModifyType.Modify:
                    int index = 0;
                    SpeechMeasurement measurement = null;

                    if (speechDataChange_.MeasCond.Index == -1)
                    {
                        // A new measurement
                        if (measurements.Count > 0)
                        {
                            // The next index is one past the highest across all measurements,
                            // whatever their type, side or aiding. For indexes 0, 2 and 5 the new
                            // one is 6; on an empty list it stays 0.
                            index = measurements.Max(m => m.Index) + 1;
                        }
                    }
                    else
                    {
                        // An existing measurement
                        SpeechMeasurement existing = GetMeasurement(measurements, speechDataChange_.MeasCond.Index);
                        if (existing != null)
                        {
                            measurement = existing;
                            // A tabular store or modify replaces the whole curve, so after the add
                            // below the measurement holds just the new point.
                            measurement.Curve.Clear();
                            measurement.MeasCond = new MeasCond(speechDataChange_.MeasCond);
                        }
                        else
                        {
                            // A requested index with no matching measurement is used as given.
                            index = speechDataChange_.MeasCond.Index;
                        }
                    }

                    if (measurement == null)
                    {
                        measurement = new SpeechMeasurement(new SpeechAudiogramCurve(), new MeasCond(speechDataChange_.MeasCond));
                        // The copied MeasCond gets the computed index, which in the -1 case
                        // replaces the -1 it was copied from.
                        measurement.MeasCond.Index = index;
                        speechMeasurementAll.AddSpeechMeasurement(measurement);
                    }

                    ISpeechPoint point = speechDataChange_.SpeechPoint;
                    short score = point.Score;
                    // This method is only called from Invoke's tabular branch, so this test is
                    // always true there, and for HINT_25ipWWW the incoming score is always
                    // replaced by 5000.
                    if ((speechDataChange_.SpeechViewMode == MeasurementViewMode.Tabular)
                        && (speechDataChange_.Measurement == SpeechMeasurementType.HINT_25ipWWW))
                    {
                        score = 5000;
                    }
                    SpeechPoint newPoint = new SpeechPoint(point.Intensity1, point.Intensity2, score, point.Words, point.Status, point.InternalSpeechSentenceList, ambientNoiseStatus_, point.Method, point.AdaptivePointList);
                    measurement.Curve.Add(newPoint);
                    break;

                case DataModifyType.Delete:
                case DataModifyType.SelectMeasCond:
                    // Delete and SelectMeasCond both remove the whole matching measurement;
                    // nothing happens if none matches.
                    SpeechMeasurement speechMeasurementToRemove = GetMeasurement(measurements, speechDataChange_.MeasCond.Index);
                    if (speechMeasurementToRemove != null)
                    {
                        speechMeasurementAll.RemoveSpeechMeasurement(speechMeasurementToRemove);
                    }
                    break;
            }
        }

        private void ManageGraphicalSpeech(SpeechMeasurementAll speechMeasurementAll)
        {
            IList<SpeechMeasurement> measurements = speechMeasurementAll.SpeechMeasurements;
            switch (speechDataChange_.DataModifyType)
            {
                case DataModifyType.Store:
                    StorePointGraphical(speechMeasurementAll);
                    break;

                case DataModifyType.Modify:
                    // The old point is deleted by its first intensity before the new one is
                    // stored. If that empties and drops the measurement, the store recreates it
                    // under the same index, since a requested index with no match is reused.
                    DeletePointGraphical(speechMeasurementAll, speechDataChange_.MeasCond.Index, speechDataChange_.OldSpeechPoint.Intensity1);
                    StorePointGraphical(speechMeasurementAll);
                    break;

                case DataModifyType.Delete:
                    // Delete uses the current point's first intensity, while Modify uses the old
                    // point's.
                    DeletePointGraphical(speechMeasurementAll, speechDataChange_.MeasCond.Index, speechDataChange_.SpeechPoint.Intensity1);
                    break;

                case DataModifyType.SelectMeasCond:
                    SpeechMeasurement speechMeasurementToRemove = GetMeasurement(measurements, speechDataChange_.MeasCond.Index);
                    if (speechMeasurementToRemove != null)
                    {
                        speechMeasurementAll.RemoveSpeechMeasurement(speechMeasurementToRemove);
                    }
                    break;
            }
        }

        private void StorePointGraphical(SpeechMeasurementAll speechMeasurementAll)
        {
            IList<SpeechMeasurement> measurements = speechMeasurementAll.SpeechMeasurements;

            int index = 0;
            SpeechMeasurement measurement = null;
            bool isExistingMeasurement = false;

            // The index is chosen as on the tabular path: -1 means a new measurement one past the
            // highest index, or 0 on an empty list.
            if (speechDataChange_.MeasCond.Index == -1)
            {
                // A new measurement
                if (measurements.Count > 0)
                {
                    index = measurements.Max(m => m.Index) + 1;
                }
            }
            else
            {
                // An existing measurement
                SpeechMeasurement existing = GetMeasurement(measurements, speechDataChange_.MeasCond.Index);
                if (existing != null)
                {
                    measurement = existing;
                    isExistingMeasurement = true;
                }
                else
                {
                    index = speechDataChange_.MeasCond.Index;
                }
            }

            if (measurement == null)
            {
                // A new measurement joins the list before the capacity test, so it stays in the
                // list even if that test throws.
                measurement = new SpeechMeasurement(new SpeechAudiogramCurve(), new MeasCond(speechDataChange_.MeasCond));
                measurement.MeasCond.Index = index;
                speechMeasurementAll.AddSpeechMeasurement(measurement);
            }

            // Unlike the tabular path, the curve is not cleared, so points build up until the
            // curve reaches MaxCount.
            if (measurement.Curve.Count >= measurement.Curve.MaxCount)
            {
                throw new OutOfMemoryException(ResourceStrings.MaxNoOfPointsReached);
            }

            // An existing measurement's MeasCond is replaced only after the capacity test passes,
            // so a rejected store leaves it as it was.
            if (isExistingMeasurement)
            {
                measurement.MeasCond = new MeasCond(speechDataChange_.MeasCond);
            }

            ISpeechPoint point = speechDataChange_.SpeechPoint;
            SpeechPoint newPoint = new SpeechPoint(point.Intensity1, point.Intensity2, point.Score, point.Words, point.Status, point.InternalSpeechSentenceList, ambientNoiseStatus_, point.Method, point.AdaptivePointList);
            measurement.Curve.Add(newPoint);
        }

        private void DeletePointGraphical(SpeechMeasurementAll speechMeasurementAll, int measCondIndex, short intensity1)
        {
            IList<SpeechMeasurement> measurements = speechMeasurementAll.SpeechMeasurements;

            SpeechMeasurement measurement = GetMeasurement(measurements, measCondIndex);
            if (measurement == null)
            {
                // No matching measurement found
                return;
            }

            // Only the first point with that first intensity is removed; if a curve holds two
            // points at 50, one remains.
            ISpeechPoint point = measurement.Curve.FirstOrDefault(speechPoint => speechPoint.Intensity1 == intensity1);
            if (point == null)
            {
                // No matching point found
                return;
            }

            measurement.Curve.Remove(point);
            // An emptied measurement is removed so that no empty curve stays in the list.
            if (measurement.Curve.Count == 0)
            {
                speechMeasurementAll.RemoveSpeechMeasurement(measurement);
            }
        }

        private SpeechMeasurement GetMeasurement(IEnumerable<SpeechMeasurement> measurements, int index)
        {
            // Type, side and aiding come from the change rather than from arguments, so
            // measurements that share an index but differ in any of these are kept apart. Returns
            // null when nothing matches.
            return measurements.Where(m => m.Index == index && m.Type == speechDataChange_.MeasCond.SpeechMeasurementType && m.Side == speechDataChange_.Ear && m.Aiding == speechDataChange_.Aiding).FirstOrDefault();
        }

        #endregion AudiogramCommandNotificationBase implementation
    }
}
