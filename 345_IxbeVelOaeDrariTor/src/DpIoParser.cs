/*
 * Turns a deserialized DpIo session and an optional probe fit session into a read-only Dp<T> made
 * of tests. ParseDpIo walks the DpIo6 curves by position and pairs each one with the probe fit
 * entry at the same position. ParseCurve then builds a DpTest for each valid curve from its
 * measurement setup, its points and the probe fit response. Raw shorts from the XML pass through
 * small converters that turn ShortInvalidValue into NaN and scale tenths or hundredths into
 * doubles. Curves collect in a list that the Tests property wraps, so Tests stays empty until
 * ParseDpIo has run.
 */
using System;
using IxbeVel.Oae.DpModel.Interface;
using IxbeVel.Oae.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.Data.Oae.ProbeFit200_2XML;
using IxbeVel.Oae.AlleZa;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DpIo200_1XML = BriteMex.Data.Oae.DpIo200_1XML;
using DpIo200_2XML = BriteMex.Data.Oae.DpIo200_2XML;
using ProbeFit200_2XML = BriteMex.Data.Oae.ProbeFit200_2XML;
using DpCommon200_1XML = BriteMex.Data.Oae.DpCommon200_1XML;
using DpCommon200_1 = BriteMex.Data.Oae.DpCommon200_1;
using DpCommon = BriteMex.Data.Oae.DpCommon;
using System.Runtime.CompilerServices;

namespace IxbeVel.Oae.DrariTor
{
    public class DpIoParser<T> where T:AggregateId
    {
        /// <summary>
        /// Sentinel for a missing short in the XML: the Parse converters below turn it into NaN
        /// instead of scaling it, and ParseSweepDirection turns it into Unknown.
        /// </summary>
        private const short ShortInvalidValue = -32767;

        /// <summary>
        /// Backing list that ParseCurve fills; _tests is a read-only view over this same list, not
        /// a copy, so it shows curves added later.
        /// </summary>
        private readonly List<DpTest> _internalTestList;
        private readonly ReadOnlyCollection<DpTest> _tests;
        private readonly DpIo200_2XML.DpIoSession _dpSession;
        private readonly ProbeFitSession _probeFitSession;
        /// <summary>
        /// Converts each curve's probe fit entry, or null, into the response passed to DpTest.
        /// </summary>
        ProbeFitParser probeFitParser = new ProbeFitParser();

        public DpIoParser(DpIo200_2XML.DpIoSession dpIoSession, ProbeFitSession probeFitSession) : base()
        {
            _internalTestList = new List<DpTest>();
            _tests = new ReadOnlyCollection<DpTest>(_internalTestList);
            _dpSession = dpIoSession;
            _probeFitSession = probeFitSession;
        }

        /// <summary>
        /// The result wraps a new read-only view of the collected tests, with default(T) as its id
        /// and the current time.
        /// </summary>
        public Dp<T> ParseDpIo()
        {
            for (var ix = 0; ix < _dpSession.DpIo6.Count; ix++)
            {
                // DpIo6[ix] is paired with ProbeFit6[ix], so a given probe fit session needs at
                // least as many entries as DpIo6; without one, every curve gets null. All curves
                // share the session calibration date.
                ParseCurve(_dpSession.DpIo6[ix], _probeFitSession != null ? _probeFitSession.ProbeFit6[ix] : null, ix, _dpSession.CalibrationDate.DateAndTime);
            }

            return new Dp<T>(new ReadOnlyCollection<DpTest>(_internalTestList), default(T), DateTime.Now, true);
        }

        public ReadOnlyCollection<DpTest> Tests
        {
            get { return _tests; }
        }

        public bool IsOpen
        {
            get { return true; }
        }

        /// <summary>
        /// Curves that fail IsValid produce no test, but ix keeps the source position: with curve 1
        /// invalid, the tests get indices 0 and 2. The Norm text comes from the measurement setup,
        /// and the result starts as Unknown.
        /// </summary>
        private void ParseCurve(DpIo200_1XML.DpIo dpIo, ProbeFit200_2XML.ProbeFit probeFit, int ix, DateTime calibrationDate)
        {
            if (dpIo.IsValid())
            {
                var test = new DpTest(
                    dpIo.CurveComment,
                    ParseMeasurementSetup(dpIo.DpIoMeasurementSetup, calibrationDate),
                    probeFitParser.ParseMeatalResponse(probeFit),
                    dpIo.Timestamp.DateAndTime,
                    ix,
                    dpIo.DpIoMeasurementSetup.Norm.Text,
                    MeasurementResult.Unknown,
                    ParsePoints(dpIo.DpIoPoint20)
                    );
                _internalTestList.Add(test);
            }
        }

        /// <summary>
        /// Points whose IsValid check fails are dropped, so the list can be shorter than
        /// DpIoPoint20.Count, or empty.
        /// </summary>
        private IEnumerable<DpPoint> ParsePoints(DpIo200_1XML.DpIoPoint20 dpIoPoint20)
        {
            var dpPoints = new List<DpPoint>();

            for (var i = 0; i < dpIoPoint20.Count; i++)
            {
                var point = dpIoPoint20[i];
                if (((BriteMex.Data.Common.IBaseElement)point).IsValid())
                {
                    dpPoints.Add(ParseDpPoint(point));
                }
            }

            return dpPoints;
        }

        /// <summary>
        /// Count fields are cast straight to int without the sentinel check, while level fields go
        /// through ParseLevel. ParseMinimum and ParseMaximum put the low end first whatever the
        /// sweep direction. The increments are stored as magnitudes, so their sign survives only in
        /// the sweep direction; Math.Abs of NaN stays NaN.
        /// </summary>
        private MeasurementSetup ParseMeasurementSetup(DpIo200_1XML.DpIoMeasurementSetup xmlMeasurementSetup, DateTime calibrationDate)
        {
            return new DpIoMeasurementSetup(
                xmlMeasurementSetup.MeasurementTitle,
                xmlMeasurementSetup.DeviceSerialNo,
                ParseStimulusCorrection(xmlMeasurementSetup.StimulusCorrection),
                ParseValue100(xmlMeasurementSetup.F2F1Ratio),
                ParseSweepDirection(xmlMeasurementSetup.F1Inc),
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
                ParseMinimum(xmlMeasurementSetup.F1Startlevel, xmlMeasurementSetup.L1EndLevel, xmlMeasurementSetup.F1Inc),
                ParseMaximum(xmlMeasurementSetup.F1Startlevel, xmlMeasurementSetup.L1EndLevel, xmlMeasurementSetup.F1Inc),
                ParseMinimum(xmlMeasurementSetup.F2Startlevel, xmlMeasurementSetup.L2EndLevel, xmlMeasurementSetup.F2Inc),
                ParseMaximum(xmlMeasurementSetup.F2Startlevel, xmlMeasurementSetup.L2EndLevel, xmlMeasurementSetup.F2Inc),
                Math.Abs(ParseLevel(xmlMeasurementSetup.F1Inc)),
                Math.Abs(ParseLevel(xmlMeasurementSetup.F2Inc)),
                ParseShort(xmlMeasurementSetup.Frequency)
            );
        }

        /// <summary>
        /// An increment of zero counts as low to high. Only the sentinel gives Unknown.
        /// </summary>
        private static SweepDirection ParseSweepDirection(short increment)
        {
            if (increment == ShortInvalidValue)
            {
                return SweepDirection.Unknown;
            }
            return increment >= 0 ? SweepDirection.LowToHigh : SweepDirection.HighToLow;
        }

        /// <summary>
        /// Chooses the low end from the sign of the increment, not by comparing levels. With start
        /// 650, end 400 and increment -5 it returns ParseLevel(400) = 40.0. A zero increment counts
        /// as rising, and the sentinel increment gives NaN even when both levels are present.
        /// </summary>
        private double ParseMinimum(short startlevel, short endLevel, short f1Inc)
        {
            if (f1Inc == ShortInvalidValue)
            {
                return double.NaN;
            }
            return f1Inc < 0 ? ParseLevel(endLevel) : ParseLevel(startlevel);
        }

        /// <summary>
        /// Mirror of ParseMinimum: with start 650, end 400 and increment -5 it returns
        /// ParseLevel(650) = 65.0, and with a zero or positive increment it returns the end level.
        /// </summary>
        private double ParseMaximum(short startlevel, short endLevel, short f1Inc)
        {
            if (f1Inc == ShortInvalidValue)
            {
                return double.NaN;
            }
            return f1Inc < 0 ? ParseLevel(startlevel) : ParseLevel(endLevel);
        }

        /// <summary>
        /// Maps a subpoint's position to its key, 0 to Dp1 through 5 to Dp6. Any other position
        /// throws ArgumentOutOfRangeException, so a point with more than six subpoints aborts
        /// ParseDpIo.
        /// </summary>
        private DpType IxToDpType(int ix)
        {
            switch (ix)
            {
                case 0:
                    return DpType.Dp1;
                case 1:
                    return DpType.Dp2;
                case 2:
                    return DpType.Dp3;
                case 3:
                    return DpType.Dp4;
                case 4:
                    return DpType.Dp5;
                case 5:
                    return DpType.Dp6;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Subpoints are keyed by position through IxToDpType, so the keys are distinct and Add
        /// cannot collide. PointTime is read in hundredths, and the point status starts as Unknown.
        /// </summary>
        private DpPoint ParseDpPoint(DpCommon200_1XML.DpPoint xmlPoint)
        {
            var subpoints = new Dictionary<DpType, DpSubPoint>();

            for (int i = 0; i < xmlPoint.DpSubPoints.Count; i++)
            {
                subpoints.Add(IxToDpType(i), ParseSubPoint(xmlPoint.DpSubPoints[i]));
            }

            return new DpPoint(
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
                ParseFrequencySpectrum(xmlPoint.ValidSamples, xmlPoint.MinFreq, xmlPoint.MaxFreq),
                ParseValue100(xmlPoint.PointTime),
                DpPointStatus.Unknown,
                subpoints);
        }

        /// <summary>
        /// Dp, Snr, Noise and NoiseStdDeviation are read as tenths and Freq as a plain value, each
        /// giving NaN for the sentinel, while Bin is cast directly.
        /// </summary>
        private DpSubPoint ParseSubPoint(DpCommon200_1.TDpSubPoint xmlSubPoint)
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

        private FrequencySpectrum ParseFrequencySpectrum(short validSamples, short minFreq, short maxFreq)
        {
            return null;
        }

        private DpPointResult ParsePointResult(DpCommon200_1.DpPointResult dpPointResult)
        {
            switch (dpPointResult)
            {
                // Unknown and any unlisted value both fall through to Unknown.
                case DpCommon200_1.DpPointResult.Accepted:
                    return DpPointResult.Accepted;
                case DpCommon200_1.DpPointResult.Rejected:
                    return DpPointResult.Rejected;
                case DpCommon200_1.DpPointResult.Noisy:
                    return DpPointResult.Noisy;
            }
            return DpPointResult.Unknown;
        }

        private DpStimulusCorrection ParseStimulusCorrection(DpCommon.TStimulusCorrection tStimulusCorrection)
        {
            switch (tStimulusCorrection)
            {
                case DpCommon.TStimulusCorrection.NotCorrected:
                    return DpStimulusCorrection.CouplerCorrected;
                case DpCommon.TStimulusCorrection.CavityCorrected:
                    return DpStimulusCorrection.CavityCorrected;
                case DpCommon.TStimulusCorrection.InSitu:
                    return DpStimulusCorrection.InSitu;
                case DpCommon.TStimulusCorrection.Chirp:
                    return DpStimulusCorrection.Chirp;
            }

            // Unlisted correction modes map to Unknown rather than throwing.
            return DpStimulusCorrection.Unknown;
        }

        /// <summary>
        /// Levels are stored in tenths: 125 becomes 12.5 and -35 becomes -3.5. Only the sentinel
        /// gives NaN.
        /// </summary>
        private double ParseLevel(short levelDb10)
        {
            if (levelDb10 == ShortInvalidValue)
            {
                return double.NaN;
            }
            return levelDb10 / 10d;
        }

        /// <summary>
        /// Returns the short unchanged as a double, or NaN for the sentinel.
        /// </summary>
        private double ParseShort(short shortValue)
        {
            if (shortValue == ShortInvalidValue)
            {
                return double.NaN;
            }
            return shortValue;
        }

        /// <summary>
        /// Values are stored in hundredths: 150 becomes 1.5.
        /// </summary>
        private double ParseValue100(short value100)
        {
            if (value100 == ShortInvalidValue)
            {
                return double.NaN;
            }
            return value100 / 100.0;
        }

        /// <summary>
        /// Any value other than True, including unlisted ones, gives false.
        /// </summary>
        private bool ParseBool(BriteMex.Data.Common.TBool tBool)
        {
            switch (tBool)
            {
                case BriteMex.Data.Common.TBool.True:
                    return true;
                case BriteMex.Data.Common.TBool.False:
                    return false;
            }

            return false;
        }
        /// <summary>
        /// Values are stored in tenths, as in ParseLevel: 25 becomes 2.5.
        /// </summary>
        private double ParseValue10(short value10)
        {
            if (value10 == ShortInvalidValue)
            {
                return double.NaN;
            }
            return value10 / 10.0;
        }


    }
}
