/*
 * Provides shared helpers that turn RemHit record types into measurement values: frequency curves,
 * dynamic curves, measurement conditions, timestamps and levels. Raw levels are stored in tenths
 * and become doubles through ParseLevel, with the Undefint marker turned into NaN. Curve points
 * whose frequency equals Undefint are dropped. A derived parser can get an audiogram date with
 * ExtractReferencedAudiogramDataId and store it through ParseReferencedAudiogram, after which
 * ReferencedAudiogramDataId returns it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Pmm.Interface;
using BriteMex.Data.Common;
using BriteMex.Data.RemHit.Rem200_1;
using BriteMex.Data.RemHit.RemHit200;

namespace IxbeVel.Pmm.IxteFen
{
    public abstract class RemParser
    {
        /// <summary>
        /// Marker for an undefined value: it becomes NaN as a level and drops a curve point as a
        /// frequency.
        /// </summary>
        protected const int Undefint = -32767;
        private DateTime? _referencedAudiogramDataId;
        /// <summary>
        /// Stays null until ParseReferencedAudiogram has been called.
        /// </summary>
        public virtual DateTime? ReferencedAudiogramDataId
        {
            get
            {
                return _referencedAudiogramDataId; 
            }
        }

        /// <summary>
        /// Takes the first referenced action of type Audiogram and returns its DataId; it returns
        /// null when ReferencedActions is null or holds no audiogram, while a null suppliedData
        /// throws.
        /// </summary>
        public static DateTime? ExtractReferencedAudiogramDataId(ISolnotiaActionData suppliedData)
        {
            if (suppliedData.ReferencedActions != null)
            {

                var suppliedDataActionData = suppliedData.ReferencedActions.Where(x => x.DataType == DataType.Audiogram).FirstOrDefault();
                if (suppliedDataActionData != null)
                {
                    return suppliedDataActionData.DataId;
                }
            }
            return null;
        }

        protected void ParseReferencedAudiogram(DateTime? referencedAudiogramDataId)
        {
            _referencedAudiogramDataId = referencedAudiogramDataId;
        }

        /// <summary>
        /// An invalid curve gives an empty list rather than null, unlike ParseDynamicCurve, which
        /// returns null for null input.
        /// </summary>
        protected virtual IEnumerable<MeasurementPoint> ParseFrequencyCurve(TFreqMeasPoint169 freqCurve)
        {
            var curve = new List<MeasurementPoint>();
            if (freqCurve.IsValid())
            {
                for (int i = 0; i < freqCurve.Count; i++)
                {
                    var point = ParseMeasurementPoint(freqCurve[i]);
                    // Only an undefined frequency removes a point; undefined input or output
                    // levels stay in the curve as NaN.
                    if (point.Frequency != Undefint)
                    {
                        curve.Add(point);
                    }
                }
            }
            return curve;
        }

        protected virtual IEnumerable<DynamicCurvePoint> ParseDynamicCurve(TDynamicCurvePoint21 dynamicCurvePoint21)
        {
            // Null input yields null, so callers must tell a missing dynamic curve apart from one
            // whose points were all filtered out.
            if (dynamicCurvePoint21 == null) return null;
            var curve = new List<DynamicCurvePoint>();
            for (int i = 0; i < dynamicCurvePoint21.Count; i++)
            {
                var point = ParseDynamicCurvePoint(dynamicCurvePoint21[i]);
                if (point.Frequency != Undefint)
                {
                    curve.Add(point);
                }
            }
            return curve;
        }

        protected virtual IEnumerable<DynamicCurvePoint> ParseDynamicCurve(TDynamicCurvePoint161 dynamicCurvePoint161)
        {
            if (dynamicCurvePoint161 == null) return null;
            var curve = new List<DynamicCurvePoint>();
            for (int i = 0; i < dynamicCurvePoint161.Count; i++)
            {
                var point = ParseDynamicCurvePoint(dynamicCurvePoint161[i]);
                if (point.Frequency != Undefint)
                {
                    curve.Add(point);
                }
            }
            return curve;
        }

        /// <summary>
        /// Low, High and Peak each go through ParseLevel, so undefined levels become NaN.
        /// </summary>
        private DynamicCurvePoint ParseDynamicCurvePoint(TDynamicCurvePoint tDynamicCurvePoint)
        {
            return new DynamicCurvePoint((int)tDynamicCurvePoint.Freq, ParseLevel(tDynamicCurvePoint.Low),
                ParseLevel(tDynamicCurvePoint.High), ParseLevel(tDynamicCurvePoint.Peak));
        }

        protected DateTime? ParseTimeStamp(TNOAHDateAndTime dateTime)
        {
            if (dateTime == null) return null;
            return dateTime.DateAndTime;
        }

        protected MeasurementPoint ParseMeasurementPoint(TFreqMeasPoint freqMeasPoint)
        {
            return new MeasurementPoint((int) freqMeasPoint.Freq, ParseLevel(freqMeasPoint.Input), ParseLevel(freqMeasPoint.Output));
        }   

        protected virtual MeasurementConditions ParseMeasurementConditions(TRHMeasCond measurementCondition)
        {
            return new MeasurementConditions(ParseLevel(measurementCondition.SignalLevel), ParseFittingMode(measurementCondition.UseRECoupler));
        }

        /// <summary>
        /// Any value other than BtTrue or BtFalse maps to Unknown rather than guessing a mode.
        /// </summary>
        protected FittingMode ParseFittingMode(TNoahBool isCoupler)
        {
            if (isCoupler == TNoahBool.BtTrue)
            {
                return FittingMode.Coupler;
            }
            if (isCoupler == TNoahBool.BtFalse)
            {
                return FittingMode.REUR;
            }
            return FittingMode.Unknown;
        }

        /// <summary>
        /// Anything but BtTrue, including an unset value, reads as false.
        /// </summary>
        protected bool ParseTNoahBool(TNoahBool field)
        {
            if (field == TNoahBool.BtTrue) return true;
            return false;
        }

        /// <summary>
        /// Divides by ten, so 653 becomes 65.3 and -25 becomes -2.5, while Undefint yields NaN
        /// instead of -3276.7.
        /// </summary>
        protected double ParseLevel(int levelDb10)
        {
            if (levelDb10 == Undefint)
            {
                return Double.NaN;
            }
            return (double)levelDb10 / 10;
        }
    }
}
