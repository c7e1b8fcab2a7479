/*
 * Converts a DP-gram session read from XML into a Dp<T> model. ParseDpGram walks the session's
 * curves, pairs each one with the probe-fit entry at the same index when a probe-fit session is
 * given, and builds one DpTest for each valid curve. The helpers below turn the XML's scaled short
 * integers and enums into model values: the -32767 sentinel becomes NaN, and enum members without
 * a case become Unknown or false. All results go into one internal list, which the Tests property
 * and every returned Dp<T> expose through read-only wrappers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using IxbeVel.Oae.DpModel.Interface;
using IxbeVel.Oae.Interface;
using BriteMex.Data.Common;
using BriteMex.Data.Oae.DpCommon200_1;
using BriteMex.Data.Oae.DpCommon200_1XML;
using BriteMex.Data.Oae.DpCommon;
using BriteMex.Data.Oae.DpGram200_1;
using BriteMex.Data.Oae.DpGram200_1XML;
using BriteMex.Data.Oae.DpGram200_2XML;
using BriteMex.Data.Oae.ProbeFit200_2XML;
using IxbeVel.Oae.AlleZa;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.DrariTor
{
    /// <summary>
    /// T is used only to supply default(T) to the Dp&lt;T&gt; that ParseDpGram returns.
    /// </summary>
    public class DpGramParser<T> where T : AggregateId
    {
        /// <summary>
        /// This list is the only mutable state and is never cleared, so each ParseDpGram call
        /// appends to whatever earlier calls left in it.
        /// </summary>
        readonly List<DpTest> _internalTestList = new List<DpTest>();
        readonly ProbeFitParser probeFitParser = new ProbeFitParser();
        readonly BriteMex.Data.Oae.DpGram200_2XML.DpGramSession _dpSession;
        readonly ProbeFitSession _probeFitSession;
        readonly ReadOnlyCollection<DpTest> _tests;
        public DpGramParser(BriteMex.Data.Oae.DpGram200_2XML.DpGramSession dpSession, ProbeFitSession probeFitSession)
        {
            // The wrapper views the live list rather than a copy, so Tests shows tests added by
            // later ParseDpGram calls.
            _tests = new ReadOnlyCollection<DpTest>(_internalTestList);
            _dpSession = dpSession;
            _probeFitSession = probeFitSession;
        }

        public Dp<T> ParseDpGram()
        {
            // The loop is bounded by the DP-gram count alone, so a non-null probe-fit session must
            // have at least that many ProbeFit6 entries, or the indexer below fails.
            var count = _dpSession.DpGram6.Count;
            for (int ix = 0; ix < count; ix++)
            {
                // The session's single calibration date is passed to every curve, so all tests
                // share it.
                ParseCurve(_dpSession.DpGram6[ix],
                    _probeFitSession == null ? null : _probeFitSession.ProbeFit6[ix], ix,
                    _dpSession.CalibrationDate.DateAndTime);
            }

            // The new wrapper is over the same internal list, so a returned Dp<T> also sees tests
            // appended by a later call on this parser.
            return new Dp<T>(new ReadOnlyCollection<DpTest>(_internalTestList),default(T), DateTime.Now, true);
        }

        public ReadOnlyCollection<DpTest> Tests
        {
            get { return _tests; }
        }

        public bool IsOpen
        {
            get { return true; }
        }

        void ParseCurve(BriteMex.Data.Oae.DpGram200_1XML.DpGram dpGram, ProbeFit probeFit, int ix, DateTime calibrationDate)
        {
            // Invalid curves are skipped, but the test keeps the loop index. If only curves 0 and
            // 2 are valid, the tests carry indices 0 and 2, leaving a gap.
            if (dpGram.IsValid())
            {
                // The probe fit may be null here when no probe-fit session was supplied; it is
                // handed to ProbeFitParser unchanged.
                var test = new DpTest(
                    dpGram.CurveComment,
                    ParseMeasurementSetup(dpGram.DpGramMeasurementSetup, calibrationDate),
                    probeFitParser.ParseMeatalResponse(probeFit),
                    dpGram.Timestamp.DateAndTime,
                    ix, dpGram.DpGramMeasurementSetup.Norm.Text, ParseResult(dpGram.DpGramResult),
                    ParsePoints(dpGram.DpGramPoint48));
                _internalTestList.Add(test);
            }
        }

        MeasurementSetup ParseMeasurementSetup(
            BriteMex.Data.Oae.DpGram200_1XML.DpGramMeasurementSetup xmlMeasurementSetup, DateTime calibrationDate)
        {
            // The arguments are positional and many share the type double or int, so swapping two
            // of them still compiles but files the values under the wrong setup fields.
            return new DpModel.Interface.DpGramMeasurementSetup(
                xmlMeasurementSetup.MeasurementTitle,
                xmlMeasurementSetup.DeviceSerialNo,
                ParseStimulusCorrection(xmlMeasurementSetup.StimulusCorrection),
                ParseValue100(xmlMeasurementSetup.F2F1Ratio),
                ParseSweepDirection(xmlMeasurementSetup.SweepDirection),
                (int)xmlMeasurementSetup.SweepsPerBlock,
                (int)xmlMeasurementSetup.Sweeps,
                (int)xmlMeasurementSetup.Blocks,
                (int)xmlMeasurementSetup.Retry,
                ParseBool(xmlMeasurementSetup.ResponseAutoStop),
                (int)xmlMeasurementSetup.ResponseDpIndex,
                ParseLevel(xmlMeasurementSetup.AbsoluteDpAmplitude),
                ParseLevel(xmlMeasurementSetup.SnRatio),
                ParseValue10(xmlMeasurementSetup.SnRatioStdDev),
                calibrationDate,
                ParseLevel(xmlMeasurementSetup.MaxLevelCorrection),
                ParseLevel(xmlMeasurementSetup.NoiseRejectLevel),
                ParseShort(xmlMeasurementSetup.LowerFrequency),
                ParseShort(xmlMeasurementSetup.UpperFrequency),
                ParseLevel(xmlMeasurementSetup.L1),
                ParseLevel(xmlMeasurementSetup.L2),
                ParsePointsPerOctave(xmlMeasurementSetup.PointsPerOctave),
                ParseBool(xmlMeasurementSetup.UseAdvandedFrequencySelection),
                ParseAdvancedFrequencySelection(xmlMeasurementSetup.AdvancedFrequencySelection),
                ParsePercent(xmlMeasurementSetup.PercentagePassedAllFrequencies),
                ParsePercent(xmlMeasurementSetup.PercentagePassedEachOctave),
                ParseBool(xmlMeasurementSetup.StopWhenPassed),
                ParseBool(xmlMeasurementSetup.StopWhenNoChanceToPass)
            );
        }

        /// <summary>
        /// The value is stored in tenths: 125 gives 12.5. The sentinel -32767 gives NaN instead of
        /// -3276.7.
        /// </summary>
        double ParseValue10(short value10)
        {
            const double UnknownValue = -32767;

            if (value10 == UnknownValue)
            {
                return double.NaN;
            }

            return value10 / 10d;
        }

        /// <summary>
        /// Any direction without an explicit case maps to Unknown.
        /// </summary>
        DpModel.Interface.SweepDirection ParseSweepDirection(BriteMex.Data.Oae.DpGram200_1.SweepDirection sweepDirection)
        {
            switch (sweepDirection)
            {
                case BriteMex.Data.Oae.DpGram200_1.SweepDirection.LowToHigh:
                    return DpModel.Interface.SweepDirection.LowToHigh;
                case BriteMex.Data.Oae.DpGram200_1.SweepDirection.HighToLow:
                    return DpModel.Interface.SweepDirection.HighToLow;
                // Any direction without an explicit case maps to Unknown.
                default:
                    return DpModel.Interface.SweepDirection.Unknown;
            }
        }


        /// <summary>
        /// The value is stored in hundredths: 150 gives 1.5. The sentinel -32767 gives NaN.
        /// </summary>
        double ParseValue100(short value100)
        {
            const double UnknownValueValue = -32767;

            if (value100 == UnknownValueValue)
            {
                return double.NaN;
            }

            return value100 / 100d;
        }

        /// <summary>
        /// Each stored correction maps to a model value, and any member without a case gives
        /// Unknown.
        /// </summary>
        DpStimulusCorrection ParseStimulusCorrection(TStimulusCorrection tStimulusCorrection)
        {
            switch (tStimulusCorrection)
            {
                case TStimulusCorrection.NotCorrected:
                    return DpStimulusCorrection.CouplerCorrected;
                case TStimulusCorrection.CavityCorrected:
                    return DpStimulusCorrection.CavityCorrected;
                case TStimulusCorrection.InSitu:
                    return DpStimulusCorrection.InSitu;
                case TStimulusCorrection.Chirp:
                    return DpStimulusCorrection.Chirp;
                default:
                    return DpStimulusCorrection.Unknown;
            }
        }

        /// <summary>
        /// The percentage is stored in hundredths: 7550 gives 75.5. The sentinel -32767 gives NaN.
        /// </summary>
        double ParsePercent(short pct100)
        {
            const double UnknownValue = -32767;

            if (pct100 == UnknownValue)
            {
                return double.NaN;
            }
            return pct100/100d;
        }
    
        /// <summary>
        /// Sentinel entries become NaN in ParseShort and are dropped, so { 1000, -32767, 4000 }
        /// yields { 1000, 4000 }. A null array throws when the foreach starts.
        /// </summary>
        IEnumerable<double> ParseAdvancedFrequencySelection(short[] xmlFrequencySelection)
        {
            var result = new List<double>();
            foreach (var f in xmlFrequencySelection)
            {
                var d = ParseShort(f);
                if (!double.IsNaN(d))
                {
                    result.Add(d);
                }
            }
            return result;
        }

        /// <summary>
        /// Only TBool.True yields true, and every other member reads as false.
        /// </summary>
        bool ParseBool(TBool tBool)
        {
            switch (tBool)
            {
                case TBool.False:
                    return false;
                case TBool.True:
                    return true;
                default:
                    return false;
            }
        }

        DpModel.Interface.PointsPerOctave ParsePointsPerOctave(
            BriteMex.Data.Oae.DpGram200_1.PointsPerOctave pointsPerOctave)
        {
            switch (pointsPerOctave)
            {
                case BriteMex.Data.Oae.DpGram200_1.PointsPerOctave.Fr_1:
                    return DpModel.Interface.PointsPerOctave.Fr_1;
                case BriteMex.Data.Oae.DpGram200_1.PointsPerOctave.Fr_AudiometricFrequencies:
                    return DpModel.Interface.PointsPerOctave.Fr_AudiometricFrequencies;
                case BriteMex.Data.Oae.DpGram200_1.PointsPerOctave.Fr_3:
                    return DpModel.Interface.PointsPerOctave.Fr_3;
                case BriteMex.Data.Oae.DpGram200_1.PointsPerOctave.Fr_4:
                    return DpModel.Interface.PointsPerOctave.Fr_4;
                case BriteMex.Data.Oae.DpGram200_1.PointsPerOctave.Fr_6:
                    return DpModel.Interface.PointsPerOctave.Fr_6;
                case BriteMex.Data.Oae.DpGram200_1.PointsPerOctave.Fr_10:
                    return DpModel.Interface.PointsPerOctave.Fr_10;
                default:
                    return DpModel.Interface.PointsPerOctave.Unknown;
            }
        }

        /// <summary>
        /// Levels are stored in tenths: 650 gives 65.0 and -105 gives -10.5. Only -32767 is the
        /// sentinel. Positive 32767 passes through as 3276.7.
        /// </summary>
        double ParseLevel(short levelDb10)
        {
            const double UnknownValue = 32767;
            if (levelDb10 == -UnknownValue)
            {
                return double.NaN;
            }
            return levelDb10/10d;
        }

        /// <summary>
        /// The value is returned unscaled, apart from the -32767 sentinel, which becomes NaN.
        /// </summary>
        double ParseShort(short shortValue)
        {
            const double UnknownValue = 32767;
            if (shortValue == -UnknownValue)
            {
                return double.NaN;
            }
            return shortValue;
        }

        MeasurementResult ParseResult(DpGramResult dpGramResult)
        {
            switch (dpGramResult)
            {
                case DpGramResult.Pass:
                    return MeasurementResult.Pass;
                case DpGramResult.Refer:
                    return MeasurementResult.Refer;
                case DpGramResult.ProbeFitBad:
                    return MeasurementResult.ProbeFitBad;
                // Unrecognised results are treated as Unknown, the same as an explicit Unknown.
                default:
                    return MeasurementResult.Unknown;
            }
        }

        /// <summary>
        /// Points that fail IsValid are left out, so the result can hold fewer points than
        /// dpGramPoint48.Count and keeps no record of their original positions.
        /// </summary>
        IEnumerable<DpModel.Interface.DpPoint> ParsePoints(DpGramPoint48 dpGramPoint48)
        {
            var result = new List<DpModel.Interface.DpPoint>();
            for (int ix = 0; ix < dpGramPoint48.Count; ix++)
            {
                var point = dpGramPoint48[ix];
                // The cast to IBaseElement selects that interface's IsValid for the validity
                // check.
                if (((IBaseElement)point).IsValid())
                {
                    result.Add(ParseDpPoint(point));
                }
            }
            return result;
        }

        /// <summary>
        /// The range is exactly 0 to 5. Any other index, including a seventh sub-point, throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        DpType IxToDpType(int ix)
        {
            switch (ix)
            {
                case 0: return DpType.Dp1;
                case 1: return DpType.Dp2;
                case 2: return DpType.Dp3;
                case 3: return DpType.Dp4;
                case 4: return DpType.Dp5;
                case 5: return DpType.Dp6;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        DpModel.Interface.DpPoint ParseDpPoint(BriteMex.Data.Oae.DpCommon200_1XML.DpPoint xmlPoint)
        {
            // The dictionary is keyed by DpType. Since IxToDpType gives each index its own key,
            // Add cannot meet a duplicate.
            var subPoints = new Dictionary<DpType, DpSubPoint>();
            for (int ix = 0; ix < xmlPoint.DpSubPoints.Count; ix++)
            {
                // The sub-point's position in the list decides its key: 0 is Dp1, 1 Dp2 and so on
                // up to 5, Dp6. A point with more than
                // six sub-points throws from IxToDpType, and reordering the stored list changes
                // which type each value is filed under.
                subPoints.Add(
                    IxToDpType(ix),
                    ParseSubPoint(xmlPoint.DpSubPoints[ix]));
            }
            // Frequencies pass through ParseShort unscaled, while the levels, corrections and
            // noise floor pass through ParseLevel in tenths. The point time is read in hundredths,
            // and the status is always set to DpPointStatus.Unknown.
            return new DpModel.Interface.DpPoint(
                ParseShort(xmlPoint.F1),
                ParseShort(xmlPoint.F2),
                ParseLevel(xmlPoint.F1Level),
                ParseLevel(xmlPoint.F2Level),
                ParseLevel(xmlPoint.F1Correction),
                ParseLevel(xmlPoint.F2Correction),
                ParseLevel(xmlPoint.NoiseFloor),
                (int)xmlPoint.AccMeas,
                (int)xmlPoint.RejMeas,
                ParsePointResult(xmlPoint.DpPointResult),
                ParseFrequencySpectrum(
                    xmlPoint.ValidSamples,
                    xmlPoint.MinFreq,
                    xmlPoint.MaxFreq),
                ParseValue100(xmlPoint.PointTime),
                DpPointStatus.Unknown,
                subPoints);
        }

        /// <summary>
        /// The three arguments are not read, and the method returns null, so every DpPoint gets a
        /// null spectrum.
        /// </summary>
        FrequencySpectrum ParseFrequencySpectrum(
            short validSamples,
            short minFreq,
            short maxFreq)
        {
            return null;
        }

        /// <summary>
        /// Unrecognised point results fall back to Unknown.
        /// </summary>
        DpModel.Interface.DpPointResult ParsePointResult(BriteMex.Data.Oae.DpCommon200_1.DpPointResult dpPointResult)
        {
            switch (dpPointResult)
            {
                case BriteMex.Data.Oae.DpCommon200_1.DpPointResult.Accepted:
                    return DpModel.Interface.DpPointResult.Accepted;
                case BriteMex.Data.Oae.DpCommon200_1.DpPointResult.Rejected:
                    return DpModel.Interface.DpPointResult.Rejected;
                case BriteMex.Data.Oae.DpCommon200_1.DpPointResult.Noisy:
                    return DpModel.Interface.DpPointResult.Noisy;
                // Unrecognised point results fall back to Unknown.
                default:
                    return DpModel.Interface.DpPointResult.Unknown;
            }
        }

        /// <summary>
        /// The level, SNR and noise fields are read in tenths, with the -32767 sentinel becoming
        /// NaN. The frequency is read unscaled and the bin is cast to int.
        /// </summary>
        private DpSubPoint ParseSubPoint(TDpSubPoint xmlSubPoint)
        {
            return new DpSubPoint(
                ParseLevel(xmlSubPoint.Dp),
                ParseShort(xmlSubPoint.Freq),
                (int)xmlSubPoint.Bin,
                ParseLevel(xmlSubPoint.Snr),
                ParseLevel(xmlSubPoint.Noise),
                ParseValue10(xmlSubPoint.NoiseStdDeviation),
                new double[14]);
        }
    }
}
