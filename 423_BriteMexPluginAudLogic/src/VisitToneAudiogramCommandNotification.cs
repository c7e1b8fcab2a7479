using System;
using System.Collections.Generic;
using BriteMex.Plugin.Aud;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// CommandNotification implementation for handling Measurement commands 
    /// related to visiting tone audiograms.
    /// </summary>
    internal sealed class VisitToneAudiogramCommandNotification : AudioCommandNotificationBase
    {
        #region Private Fields

        private readonly MeasCond measCond_;
        private readonly TonePoint newTonePoint_;
        private readonly IToneAudiogramVisitor visitor_;
        private readonly IMaskingScanner maskingScanner_;
        private readonly ToneExtraInfo toneExtraInfo_;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public VisitToneAudiogramCommandNotification(IToneAudiogramVisitor visitor, IMaskingScanner maskingScanner, IMeasCond measCond, ITonePoint tonePoint, ToneExtraInfo toneExtraInfo )
            : base(String.Empty)
        {
            // The condition and point are copied here, so later changes to the caller's objects do
            // not alter what this step applies.
            measCond_ = new MeasCond(measCond);
            newTonePoint_ = new TonePoint(tonePoint);
            visitor_ = visitor;
            maskingScanner_ = maskingScanner;
            toneExtraInfo_ = toneExtraInfo;
        }

        #region Private Methods

        /// <summary>
        /// Maps the three aided conditions to themselves and every other value to NotAided.
        /// </summary>
        private THICondition AidedCondition(THICondition aidedCondition)
        {
            switch (aidedCondition)
            {
                case THICondition.Aided:
                    return THICondition.Aided;
                case THICondition.AidedHA2:
                    return THICondition.AidedHA2;
                case THICondition.AidedHA3:
                    return THICondition.AidedHA3;
                default:
                    return THICondition.NotAided;
            }
        }

        #endregion Private Methods

        #region AudiogramCommandNotificationBase implementation

        /// <summary>
        /// Called when the command (in this class) is executed (with "execute" - not "redo").
        /// Inserts or modifies the specified tone audiogram point 
        /// using provided visitor to define which audiogram and point should be modified.
        /// </summary>
        protected override void Invoke(AudioMeasurement audiogram)
        {
            // The list is keyed by measurement condition, so lookups below depend on how MeasCond
            // compares as a key.
            SortedList<IMeasCond, ToneAudiogramData> toneAudList = audiogram.Tone.Audiograms;

            // Scanning runs before the masking warnings are recomputed, so the warnings see the
            // curve as the visitor left it.
            ScanAudiograms(toneAudList);

            if (maskingScanner_ != null)
            {
                maskingScanner_.UpdateMaskingWarnings(toneAudList);
            }

            // Any method value outside 1 to 4 is reset to Unknown; for example 0 or 5 becomes
            // Unknown.
            if (((int)audiogram.AudMethod < 1) || ((int)audiogram.AudMethod > 4))
            {
                audiogram.AudMethod = ToneAudiogramType.Unknown;
            }
            // This null check comes after Tone.Audiograms was already read above, so it only
            // guards the Update call.
            if (audiogram.Tone != null)
            {
                audiogram.Tone.Update(toneExtraInfo_);
            }
        }

        private void ScanAudiograms(SortedList<IMeasCond, ToneAudiogramData> toneAudList)
        {
            // A specialized visitor gets the whole list with null condition and point, and no
            // curve lookup is done.
            if (visitor_.IsSpecialized)
            {
                // If a specialized visitor for this audiogram type has attached itself to the visit
                // it might not use measCond.
                visitor_.AudiogramChanged(toneAudList, null, null);
                return;
            }
            // Only an existing audiogram for this condition is scanned; otherwise the visitor
            // decides what to create.
            if (toneAudList.IndexOfKey(measCond_) >= 0)
            {
                TonePointSortedList curve = toneAudList[measCond_].Curve;
                ScanCurve(curve);
                visitor_.AudiogramChanged(toneAudList, measCond_, newTonePoint_);
            }
            else
            {
                visitor_.AudiogramNotFound(toneAudList, measCond_, newTonePoint_);
            }
        }

        private void ScanCurve(TonePointSortedList curve)
        {
            // Curve points are keyed by the integer part of Freq1, so 1000.7 and 1000.2 land on
            // the same key 1000.
            if (curve.IndexOfKey((int)newTonePoint_.Freq1.Value) >= 0)
            {
                visitor_.PointFound(curve, curve.IndexOfKey((int)newTonePoint_.Freq1.Value), newTonePoint_);
            }
            else
            {
                visitor_.PointNotFound(curve, newTonePoint_);
            }
        }

        /// <summary>
        /// Method for retrieving the name/visitor class of this command.
        /// </summary>
        /// <returns>The name of this command notification.</returns>
        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            // The step's display name comes from the visitor, since the base name passed above is
            // empty.
            return visitor_.ToString();
        }

        #endregion AudiogramCommandNotificationBase implementation
    }
}
