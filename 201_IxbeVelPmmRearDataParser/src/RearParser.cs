/*
 * Turns one stored REM session into REAR measurement objects and applied-curve point lists, then
 * picks the fitting rule used for HL-to-SPL conversion. The constructor does all the parsing in a
 * fixed order: the referenced audiogram, each REAR measurement paired with the target curve at the
 * same index, then the applied REUG and RECD curves. It finally scans the parsed measurements for
 * the latest one that carries a fitting rule. ParseRearTest only packages the state the
 * constructor has already built, so it assumes construction has finished.
 */
using System.Collections.Generic;
using NorsaVel.BinarySerializer;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Data.RemHit.Rem200_1;
using BriteMex.Data.RemHit.Rem200_7XML;
using IxbeVel.Pmm.RearModel.Interface;
using IxbeVel.Pmm.IxteFen;
using Rem200_2 = BriteMex.Data.RemHit.Rem200_2;
using RemSession = BriteMex.Data.RemHit.Rem200_7XML.RemSession;
using Measurement = BriteMex.Data.RemHit.Rem200_6XML.Measurement;
using MeasurementWithRefMicDynamic = BriteMex.Data.RemHit.Rem200_6XML.Measurement;
using TTargetCurve = BriteMex.Data.RemHit.Rem200_2XML.TTargetCurve;

namespace IxbeVel.Pmm.RearDataParser
{
    // ReSharper disable once InconsistentNaming
    public sealed class RearParser : RemParser
    {
        /// <summary>
        /// Holds only the measurements that passed IsValid, in session order; Measurements exposes
        /// this same list rather than a copy.
        /// </summary>
        private List<RearMeasurement> _measurements;
        public IEnumerable<RearMeasurement> Measurements { get { return _measurements; } }
        // ReSharper disable once InconsistentNaming
        public IEnumerable<Interface.MeasurementPoint> AppliedReugCurve { get; private set; }
        /// <summary>
        /// Stays null when the session's applied RECD curve is invalid, like AppliedReugCurve.
        /// </summary>
        public IEnumerable<Interface.MeasurementPoint> AppliedRecdCurve { get; private set; }
        /// <summary>
        /// Fitting rule of the newest measurement that has one; stays null if no valid measurement
        /// carries a fitting rule.
        /// </summary>
        public FittingRuleSetting FittingDetailsUsedForHlSpl { get; private set; }

        /// <summary>
        /// REAR and Target are read with the same index, so Target must hold at least as many
        /// entries as REAR.
        /// </summary>
        public RearParser(RemSession remSession, System.DateTime? referencedAudiogramDataId)
        {
            _measurements = new List<RearMeasurement>();
            ParseReferencedAudiogram(referencedAudiogramDataId);
            for (var i = 0; i < remSession.REAR.Count; i++)
                ParseMeasurement(remSession.REAR[i], remSession.Target[i]);
            ParseAppliedReugCurve(remSession.AppliedREUGCurve);
            ParseAppliedRecdCurve(remSession.AppliedRECDCurve);
            // Scans for the latest timestamp while skipping measurements without a rule. For
            // example, times 10:00 (rule A), 11:00 (no rule) and 10:30 (rule B) give 10:00/A
            // first. 11:00 is then skipped and the date stays at 10:00, and 10:30 wins with B.
            System.DateTime? latestMeasurementDate = null;
            foreach (var measurement in _measurements)
            {
                // A measurement whose time equals the current latest is skipped, so on ties the
                // earlier entry in the list keeps its rule.
                if (latestMeasurementDate.HasValue
                    && !(latestMeasurementDate.Value < measurement.TimeOfMeasurement))
                    continue;
                // This check runs after the time check but before the date is updated, so a newer
                // measurement without a rule cannot raise the bar for older ones that have a rule.
                if (measurement.FittingRuleSetting == null)
                    continue;
                latestMeasurementDate = measurement.TimeOfMeasurement;
                FittingDetailsUsedForHlSpl = measurement.FittingRuleSetting;
            }
        }

        /// <summary>
        /// Builds the result from state set by the constructor; the applied curves may be null if
        /// they were invalid in the session.
        /// </summary>
        public RearTest ParseRearTest()
        {
            return new RearTest(ReferencedAudiogramDataId, _measurements, AppliedReugCurve, AppliedRecdCurve);
        }

        /// <summary>
        /// Both parameter aliases resolve to the same Rem200_6XML Measurement type, which is why
        /// the measurement can also be passed to ParseReirCurve.
        /// </summary>
        private void ParseMeasurement(MeasurementWithRefMicDynamic measurement, TTargetCurve targetCurve)
        {
            // An invalid measurement is dropped together with its paired target curve, so no
            // RearMeasurement is created for that index.
            if (!measurement.IsValid())
                return;
            // The same target curve feeds the fitting details, the three target curves and the
            // rule name. The same dynamic-curve parser handles both the R21 curve and the
            // reference-microphone R21 curve.
            var rearMeasurement = new RearMeasurement(measurement.Id, ParseTimeStamp(measurement.Timestamp), ParseMeasurementConditions(measurement.MeasCond),
                measurement.CurveUserComment, ParseFrequencyCurve(measurement.FreqCrv), ParseLevel(measurement.MeasuredLevel), ParseReirCurve(measurement),
                ParseFittingDetails(targetCurve), ParseAidedGainTargetCurve(targetCurve), ParseAidedResponseTargetCurve(targetCurve),
                ParseInsertionGainTargetCurve(targetCurve), ParseDynamicCurve(measurement.R21Curve), ParseDynamicCurve(measurement.RefMicDynamicR21Curve),
                measurement.StimulusFile, ParseLevel(measurement.SII), targetCurve.RuleName);
            _measurements.Add(rearMeasurement);
        }

        /// <summary>
        /// Keeps only points whose frequency differs from MeasurementPoint.UnknownValue; points are
        /// appended in the order they are read from the session.
        /// </summary>
        private void ParseAppliedRecdCurve(TFreqMeasPoint169 appliedRecdCurve)
        {
            if (!appliedRecdCurve.IsValid())
                return;
            var measurementPoints = new List<Interface.MeasurementPoint>();
            for (var i = 0; i < appliedRecdCurve.Count; i++)
            {
                var measurementPoint = ParseMeasurementPoint(appliedRecdCurve[i]);
                if (measurementPoint.Frequency != Interface.MeasurementPoint.UnknownValue)
                    measurementPoints.Add(measurementPoint);
            }
            AppliedRecdCurve = measurementPoints;
        }

        /// <summary>
        /// Same filtering as ParseAppliedRecdCurve, applied to the REUG curve instead.
        /// </summary>
        private void ParseAppliedReugCurve(TFreqMeasPoint169 appliedReugCurve)
        {
            if (!appliedReugCurve.IsValid())
                return;
            var measurementPoints = new List<Interface.MeasurementPoint>();
            for (var i = 0; i < appliedReugCurve.Count; i++)
            {
                var measurementPoint = ParseMeasurementPoint(appliedReugCurve[i]);
                if (measurementPoint.Frequency != Interface.MeasurementPoint.UnknownValue)
                    measurementPoints.Add(measurementPoint);
            }
            AppliedReugCurve = measurementPoints;
        }

        /// <summary>
        /// Returns null rather than a partial setting when the stored rule object does not
        /// implement IGenericFittingDetails.
        /// </summary>
        private FittingRuleSetting ParseFittingDetails(TTargetCurve targetCurve)
        {
            var fittingRuleDetails = targetCurve.FittingRuleSetting.Object as ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface.IGenericFittingDetails;
            if (fittingRuleDetails == null)
                return null;
            // Each enum is mapped by name through its own switch, and BirthDate is passed through
            // unchanged.
            return new FittingRuleSetting(ParseFittingRuleTransducer(fittingRuleDetails.Transducer), 
                    ParseFittingRuleCoupler(fittingRuleDetails.Coupler), 
                    ParseFittingRuleEarpiece(fittingRuleDetails.Earpiece),
                    ParseFittingRuleReugOrientation(fittingRuleDetails.ReugOrientation), 
                    fittingRuleDetails.BirthDate);
        }

        /// <summary>
        /// Reads the SplTarget list. Entries whose TargetFreq equals the MeasurementPoint unknown
        /// sentinel are dropped, and an empty list is returned when SplTarget has no entries.
        /// </summary>
        private IEnumerable<TargetCurvePoint> ParseAidedResponseTargetCurve(TTargetCurve targetCurve)
        {
            var targetCurvePoints = new List<TargetCurvePoint>();
            for (var i = 0; i < targetCurve.SplTarget.Count; i++)
            {
                var targetCurvePoint = new TargetCurvePoint(targetCurve.SplTarget[i].TargetFreq, ParseLevel(targetCurve.SplTarget[i].TargetGain));
                if (targetCurvePoint.TargetFreq != Interface.MeasurementPoint.UnknownValue)
                    targetCurvePoints.Add(targetCurvePoint);
            }
            return targetCurvePoints;
        }

        /// <summary>
        /// Same filtering as the aided response target, but reads AidedGainTarget.
        /// </summary>
        private IEnumerable<TargetCurvePoint> ParseAidedGainTargetCurve(TTargetCurve targetCurve)
        {
            var targetCurvePoints = new List<TargetCurvePoint>();
            for (var i = 0; i < targetCurve.AidedGainTarget.Count; i++)
            {
                var targetCurvePoint = new TargetCurvePoint(targetCurve.AidedGainTarget[i].TargetFreq, ParseLevel(targetCurve.AidedGainTarget[i].TargetGain));
                if (targetCurvePoint.TargetFreq != Interface.MeasurementPoint.UnknownValue)
                    targetCurvePoints.Add(targetCurvePoint);
            }
            return targetCurvePoints;
        }

        /// <summary>
        /// Same filtering as the aided response target, but reads the Target list, which becomes
        /// the insertion gain target.
        /// </summary>
        private IEnumerable<TargetCurvePoint> ParseInsertionGainTargetCurve(TTargetCurve targetCurve)
        {
            var targetCurvePoints = new List<TargetCurvePoint>();
            for (var i = 0; i < targetCurve.Target.Count; i++)
            {
                var targetCurvePoint = new TargetCurvePoint(targetCurve.Target[i].TargetFreq, ParseLevel(targetCurve.Target[i].TargetGain));
                if (targetCurvePoint.TargetFreq != Interface.MeasurementPoint.UnknownValue)
                    targetCurvePoints.Add(targetCurvePoint);
            }
            return targetCurvePoints;
        }

        /// <summary>
        /// Filters the measurement's REIR curve on the same unknown-frequency sentinel as the
        /// applied curves.
        /// </summary>
        private IEnumerable<Interface.MeasurementPoint> ParseReirCurve(Measurement measurement)
        {
            var result = new List<Interface.MeasurementPoint>();
            for (var i = 0; i < measurement.FreqCrvREIR.Count; i++)
            {
                var measurementPoint = ParseMeasurementPoint(measurement.FreqCrvREIR[i]);
                if (measurementPoint.Frequency != Interface.MeasurementPoint.UnknownValue)
                    result.Add(measurementPoint);
            }
            return result;
        }

        #region Parse FittingRule

        /// <summary>
        /// Maps case by case, so the two enums' numeric values need not match; any value other than
        /// the six listed becomes UNKNOWN.
        /// </summary>
        private Transducer ParseFittingRuleTransducer(ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface.Transducer transducer)
        {
            switch (transducer)
            {
                case ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface.Transducer.HA1:
                    return Transducer.HA1;
                case ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface.Transducer.HA2:
                    return Transducer.HA2;
                case ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface.Transducer.HDA200:
                    return Transducer.HDA200;
                case ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface.Transducer.DD45:
                    return Transducer.DD45;
                case ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface.Transducer.EARTONEINSERT3A:
                    return Transducer.EARTONEINSERT3A;
                case ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface.Transducer.EARTONEINSERT5A:
                    return Transducer.EARTONEINSERT5A;
            }
            return Transducer.UNKNOWN;
        }

        /// <summary>
        /// Only AC40 and AC73 are carried over; every other coupler value maps to UNKNOWN.
        /// </summary>
        private Coupler ParseFittingRuleCoupler(ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface.Coupler coupler)
        {
            switch (coupler)
            {
                case ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface.Coupler.AC40:
                    return Coupler.AC40;
                case ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface.Coupler.AC73:
                    return Coupler.AC73;
            }
            return Coupler.UNKNOWN;
        }

        /// <summary>
        /// Only FlexTip and PowerDome are carried over; every other earpiece value maps to UNKNOWN.
        /// </summary>
        private Earpiece ParseFittingRuleEarpiece(ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface.Earpiece earpiece)
        {
            switch (earpiece)
            {
                case ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface.Earpiece.FlexTip:
                    return Earpiece.FlexTip;
                case ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface.Earpiece.PowerDome:
                    return Earpiece.PowerDome;
            }
            return Earpiece.UNKNOWN;
        }

        /// <summary>
        /// Vertical, Horizontal90 and Horizontal180 are mapped by name; anything else, including a
        /// value added later to the source enum, falls through to UNKNOWN.
        /// </summary>
        private ReugOrientation ParseFittingRuleReugOrientation(ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface.ReugOrientation orientation)
        {
            switch (orientation)
            {
                case ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface.ReugOrientation.Vertical:
                    return ReugOrientation.Vertical;
                case ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface.ReugOrientation.Horizontal90:
                    return ReugOrientation.Horizontal90;
                case ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface.ReugOrientation.Horizontal180:
                    return ReugOrientation.Horizontal180;
            }
            return ReugOrientation.UNKNOWN;
        }

        #endregion
    }
}
