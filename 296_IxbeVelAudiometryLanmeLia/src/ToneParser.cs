/*
 * Converts one audio session record into a Tone model. Threshold, MCL and UCL audiograms become
 * ToneTest objects, while reliability, device notes, test method and pediatric responses become
 * the Tone's other attributes. ParseTone drives every step: each step writes into instance fields,
 * and the final Tone is built from those fields, so one parser instance serves one session. For
 * each audiogram, the measurement conditions decide whether channel 1 or channel 2 carries the
 * stimulus, and that choice sets which intensity, weighting, output and condition values are read
 * as signal and which as masking. Audiogram levels are stored in tenths of a decibel, and -32767
 * is read as absent (NaN).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Audiometry.ActionDeserializer.Interface;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.ToneModel.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Enums;
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using IxbeVel.Audiometry.ToneModel.Interface.Pediatric;
using IxbeVel.Audiometry.ToneModel.Interface.Tests;
using BriteMex.Data.Audiogram.Aud200;
using BriteMex.Data.Audiogram.Aud200_11XML;
using BriteMex.Data.Audiogram.Aud200_12XML;
using BriteMex.Data.Audiogram.Aud200_2;
using BriteMex.Data.Audiogram.Aud200_4XML;
using BriteMex.Data.Audiogram.Aud200_9;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Common;
using ToneAudiogramType = BriteMex.Data.Audiogram.AudCommon.ToneAudiogramType;
using PediatricResponseType = IxbeVel.Audiometry.ToneModel.Interface.Pediatric.PediatricResponseType;
using TTonePoint = BriteMex.Data.Audiogram.AudCommon.TTonePoint;
using TToneTHRPoint = BriteMex.Data.Audiogram.Aud200_11XML.TTonePoint;
using TAudioSession = BriteMex.Data.Audiogram.Aud200_12XML.TAudioSession;

namespace IxbeVel.Audiometry.LanmeLia 
{
    public class ToneParser
    {
        /// <summary>
        /// Collects every non-empty test from all three audiogram kinds, in the order ParseTone
        /// parses them.
        /// </summary>
        private List<ToneTest> _tests;
        /// <summary>
        /// This field and the three below stay at their defaults until the matching step in
        /// ParseTone sets them; _audiometricDevice stays null when the session has no notes.
        /// </summary>
        private ToneModel.Interface.Enums.ToneAudiogramType _audMethod;
        private AudiometricDevice _audiometricDevice;
        private Reliability _testReliability;
        private Pediatric _pediatric;
        private TAudioSession _audSession;

        public ToneParser(TAudioSession audSession)
        {
            _audSession = audSession;
            _tests = new List<ToneTest>();
        }

        /// <summary>
        /// Tests are appended in a fixed order: threshold first, then MCL, then UCL. The later
        /// steps only set scalar fields and do not depend on each other, but all of them must
        /// finish before the Tone is constructed from the fields.
        /// </summary>
        public Tone ParseTone()
        {
            //Start by parsing the recordTypes which are indiviudal on their own.
            ParseThresholdAudiograms(_audSession.ToneTHRAudiogram);
            // MCL and UCL share the generic path, and only the LevelType stored in each test's
            // conditions tells them apart. Unlike thresholds, their points are not filtered by
            // IsDefined.
            ParseAudiograms(_audSession.ToneMCLAudiogram, LevelType.MCL);
            ParseAudiograms(_audSession.ToneUCLAudiogram, LevelType.UCL);

            //Now we have a complete grouping, parse the other attributes
            ParseTestReliability(_audSession.Reliability);
            ParseToneNotes(_audSession.ToneNotes);
            ParseAudMethod(_audSession.AudMethod);
            ParsePediatric(_audSession.PediatricResponse);


            // ReSharper disable once RedundantNameQualifier
            return new Tone(_tests, _audMethod, _audiometricDevice, _testReliability, _pediatric);
        }

        /// <summary>
        /// Builds the pediatric part from two separate response lists, and both lists are fully
        /// built before the Pediatric constructor receives them.
        /// </summary>
        private void ParsePediatric(PediatricResponseData pediatricResponseData)
        {
            _pediatric = new Pediatric(ParseAudiogramResponse(pediatricResponseData.AudiogramResponses),
                ParseSpeechResponse(pediatricResponseData.SpeechResponses));

        }

        /// <summary>
        /// Each pediatric speech response maps one to one. Ear and transducer both come from the
        /// same combined transducer-and-routing value, and intensities are taken as already being
        /// in dB HL, unlike audiogram points, which are stored in tenths.
        /// </summary>
        private IEnumerable<SpeechResponse> ParseSpeechResponse(IEnumerable<PediatricSpeechResponse> varList)
        {
            var speechResponsesList = new List<SpeechResponse>();
            foreach (var speechResponse in varList)
            {
                var response = new SpeechResponse(GetAid(speechResponse.AidedCondition), 
                    ParserHelpers.GetEar(speechResponse.TransducerAndRouting), 
                    ParserHelpers.GetTransducer(speechResponse.TransducerAndRouting), 
                    GetIntensity(speechResponse.Intensity_dB), 
                    GetIntensity(speechResponse.Masking_dB), 
                    GetPediatricResponse(speechResponse.Response));
                speechResponsesList.Add(response);
            }
            return speechResponsesList;
        }

        /// <summary>
        /// AID1 maps to aided left and AID2 to aided right; every other condition, including any
        /// unlisted value, counts as unaided.
        /// </summary>
        private Aided GetAid(THICondition condition)
        {
            switch (condition)
            {
                case THICondition.AID1:
                    return Aided.AidedLeft;
                case THICondition.AID2:
                    return Aided.AidedRight;
                default:
                    return Aided.Unaided;
            }
        }

        /// <summary>
        /// Uses the same mapping as speech responses, plus the test frequency, which is passed
        /// through unchanged.
        /// </summary>
        private IEnumerable<AudiogramResponse> ParseAudiogramResponse(IEnumerable<PediatricAudiogramResponse> varList)
        {
            var audiogramResponseList = new List<AudiogramResponse>();
            foreach (var audResponse in varList)
            {
                var response = new AudiogramResponse(GetAid(audResponse.AidedCondition),
                    ParserHelpers.GetEar(audResponse.TransducerAndRouting),
                    ParserHelpers.GetTransducer(audResponse.TransducerAndRouting),
                    GetIntensity(audResponse.Intensity_dB),
                    GetIntensity(audResponse.Masking_dB),
                    GetPediatricResponse(audResponse.Response), audResponse.Frequency);
                audiogramResponseList.Add(response);
            }
            return audiogramResponseList;
        }

        /// <summary>
        /// Only the two explicit outcomes map directly; any other value becomes UnsureResponse
        /// instead of failing.
        /// </summary>
        private PediatricResponseType GetPediatricResponse(BriteMex.Data.Audiogram.Aud200_9.PediatricResponseType pediatricResponseType)
        {
            switch (pediatricResponseType)
            {
                case BriteMex.Data.Audiogram.Aud200_9.PediatricResponseType.NoResponse:
                    return PediatricResponseType.NoResponse;
                case BriteMex.Data.Audiogram.Aud200_9.PediatricResponseType.Response:
                    return PediatricResponseType.Response;
                default:
                    return (PediatricResponseType.UnsureResponse);
            }
        }
        /// <summary>
        /// Pediatric values are used as given, so 35.0 stays 35 dB HL, with no division by ten and
        /// no check for the absent marker.
        /// </summary>
        private static Intensity GetIntensity(double value)
        {
            return new Intensity(value, Intensity.IntensityUnit.DecibelHL);
        }


        /// <summary>
        /// Maps the source method one to one onto the model enum. An unlisted value falls back to
        /// Conventional, so _audMethod always holds a defined method once this has run.
        /// </summary>
        private void ParseAudMethod(ToneAudiogramType toneAudiogramType)
        {
            switch (toneAudiogramType)
            {
                case ToneAudiogramType.Conventional:
                    _audMethod = ToneModel.Interface.Enums.ToneAudiogramType.Conventional;
                    break;
                case ToneAudiogramType.Tracking:
                    _audMethod = ToneModel.Interface.Enums.ToneAudiogramType.Tracking;
                    break;
                case ToneAudiogramType.SISI:
                    _audMethod = ToneModel.Interface.Enums.ToneAudiogramType.SISI;
                    break;
                case ToneAudiogramType.Bekesy:
                    _audMethod = ToneModel.Interface.Enums.ToneAudiogramType.Bekesy;
                    break;
                case ToneAudiogramType.BekesyMLC:
                    _audMethod = ToneModel.Interface.Enums.ToneAudiogramType.BekesyMLC;
                    break;
                case ToneAudiogramType.TEMP:
                    _audMethod = ToneModel.Interface.Enums.ToneAudiogramType.TEMP;
                    break;
                case ToneAudiogramType.SDT:
                    _audMethod = ToneModel.Interface.Enums.ToneAudiogramType.SDT;
                    break;
                case ToneAudiogramType.ABLB:
                    _audMethod = ToneModel.Interface.Enums.ToneAudiogramType.ABLB;
                    break;
                case ToneAudiogramType.ULInt:
                    _audMethod = ToneModel.Interface.Enums.ToneAudiogramType.ULInt;
                    break;
                case ToneAudiogramType.LFF:
                    _audMethod = ToneModel.Interface.Enums.ToneAudiogramType.LFF;
                    break;
                case ToneAudiogramType.EHF:
                    _audMethod = ToneModel.Interface.Enums.ToneAudiogramType.EHF;
                    break;
                default:
                    _audMethod = ToneModel.Interface.Enums.ToneAudiogramType.Conventional;
                    break;
            }
        }


        /// <summary>
        /// Without notes, no device object is created, and an invalid calibration date becomes null
        /// instead of a DateTime.
        /// </summary>
        private void ParseToneNotes(TMeasurementNotes toneNotes)
        {
            if (toneNotes != null)
            {
                var dateOfLastCal = (toneNotes.DateOfLastCalibration.IsValid()
                    ? toneNotes.DateOfLastCalibration.DateAndTime : (DateTime?)null);
                _audiometricDevice = new AudiometricDevice(toneNotes.MakeModel, toneNotes.SerialNo, dateOfLastCal);
            }
        }

        /// <summary>
        /// Unknown reliability maps to Unreliable, and a value outside the three cases leaves
        /// _testReliability at its default.
        /// </summary>
        private void ParseTestReliability(ReliabilityResult reliabilityResult)
        {
            switch (reliabilityResult)
            {
                case ReliabilityResult.Invalid:
                    _testReliability = Reliability.Invalid;
                    break;
                case ReliabilityResult.Valid:
                    _testReliability = Reliability.Valid;
                    break;
                case ReliabilityResult.Unknown:
                    _testReliability = Reliability.Unreliable;
                    break;
            }

        }

        /// <summary>
        /// Generic over the MCL and UCL audiogram element types; each element is cast to
        /// BaseAudiogram so that one body handles both.
        /// </summary>
        private void ParseAudiograms<TAudiogram>(SizedArrayOf<TAudiogram> audiograms, LevelType levelType) where TAudiogram :  BaseAudiogram, IAudiogram, IBaseElement, new()
        {
            for (var i = 0; i < audiograms.Count; i++)
            {
                var audiogram = (BaseAudiogram) audiograms[i];
                // This flag picks the stimulus channel and is passed on to both the conditions and
                // the points, so signal and masking are always read from opposite channels.
                var channel1IsStimulus = ParserHelpers.Channel1IsStimulus(audiogram.MeasCond);
                var measConditions = GetMeasurementConditions(audiogram.MeasCond, channel1IsStimulus, levelType);

                var test = new ToneTest(measConditions.TransducerType, measConditions);
                var tonePoints = audiogram.Curve;
                for (var j = 0; j < tonePoints.Count; j++)
                {
                    TTonePoint tonePoint = tonePoints[j];
                    // Null slots in the curve are skipped, and every other point is kept whatever
                    // its status.
                    if (tonePoint != null)
                    {
                        var point = CreateMeasurement(audiogram.MeasCond, tonePoint, channel1IsStimulus);

                        test.AddPoint(point);
                    }
                }
                // An audiogram that yields no points produces no test, so an empty curve leaves
                // nothing in the result.
                if (test.Points.Count() > 0)
                {
                    _tests.Add(test);
                }
            }
        }

        
        /// <summary>
        /// Threshold audiograms use the richer threshold point type, so they go through the
        /// CreateMeasurement overload that also reads secondary status, secondary intensity,
        /// masking threshold and ambient noise.
        /// </summary>
        private void  ParseThresholdAudiograms(BriteMex.Data.Audiogram.Aud200_11XML.TToneTHRAudiograms audiograms)
        {
           foreach (BriteMex.Data.Audiogram.Aud200_11XML.TToneTHRAudiogram audiogram in audiograms)
            {
                var channel1IsStimulus = ParserHelpers.Channel1IsStimulus(audiogram.MeasCond);
                var measConditions = GetMeasurementConditions(audiogram.MeasCond, channel1IsStimulus, LevelType.THR);
                var test = new ToneTest(measConditions.TransducerType, measConditions);
                // IsDefined removes placeholder and non-result points before they are converted.
                foreach (var tonePoint in audiogram.Curve.Where(IsDefined))
                {
                    if (tonePoint != null)
                    {
                        var point = CreateMeasurement(audiogram.MeasCond, tonePoint, channel1IsStimulus);

                        test.AddPoint(point);
                    }
                }
                if (test.Points.Count() > 0)
                {
                    _tests.Add(test);
                }
            }

        }

        /// <summary>
        /// Chooses the channel 1 or channel 2 values for the stimulus side. With channel 1 as
        /// stimulus, the ear and transducer come from SignalOutput1, TransType1 and the first part
        /// of the description, and the aid comes from Condition1 together with HIDescr. Otherwise
        /// the channel 2 counterparts are used.
        /// </summary>
        private MeasurementConditions GetMeasurementConditions(TMeasCond measCond, bool channel1IsStimulus, LevelType levelType)
        {
            var transDesc = GetDescription(measCond.TransDescr);
            var aid = ParserHelpers.GetAidedCondition(channel1IsStimulus ? measCond.Condition1 : measCond.Condition2,
                measCond.HIDescr);
            var transducer = ParserHelpers.GetTransducer(channel1IsStimulus ? measCond.SignalOutput1 : measCond.SignalOutput2,
                    channel1IsStimulus ? measCond.TransType1 : measCond.TransType2,
                    channel1IsStimulus ? transDesc.Item1 : transDesc.Item2);
            return new MeasurementConditions(
                ParserHelpers.GetEar(channel1IsStimulus ? measCond.SignalOutput1 : measCond.SignalOutput2), transducer,
                aid, levelType);
        }

        /// <summary>
        /// Splits a comma-separated transducer description into one part per channel. "A,B" gives
        /// ("A","B"), "A" gives ("A","A"), "A,B,C" gives ("A","B") with the rest ignored, and null
        /// or blank input is returned unchanged in both slots.
        /// </summary>
        public static Tuple<string, string> GetDescription(string transdesc)
        {
            if (string.IsNullOrWhiteSpace(transdesc))
            {
                return new Tuple<string, string>(transdesc, transdesc);
            }
            var splitTransducer = transdesc.Split(',');
            if (splitTransducer.Length < 2)
            {
                return new Tuple<string, string>(transdesc, transdesc);
            }
            return new Tuple<string, string>(splitTransducer[0], splitTransducer[1]);
        }

        /// <summary>
        /// Signal intensity uses the stimulus channel's weighting, and masking uses the other
        /// channel's. With channel 2 as stimulus, signal reads Intensity2 with dBWeighting2 and
        /// masking reads Intensity1 with dBWeighting1. The secondary intensity and the masking
        /// threshold always use dBWeighting1, whichever channel is the stimulus.
        /// </summary>
        private TonePoint CreateMeasurement(TMeasCond measCond, TToneTHRPoint point, bool channel1IsStimulus)
        {
            return new TonePoint(
                GetResponse(point.Status),
                point.Freq1,
                GetSignalIntensity(point, channel1IsStimulus ? measCond.dBWeighting1 : measCond.dBWeighting2, channel1IsStimulus),
                point.Freq2,
                GetMaskingIntensity(point, channel1IsStimulus ? measCond.dBWeighting2 : measCond.dBWeighting1, channel1IsStimulus),
                GetResponse(point.SecondaryStatus),
                GetIntensity(point.IntensitySecondary, measCond.dBWeighting1),
                GetIntensity(point.MaskingThreshold, measCond.dBWeighting1),
                ParserHelpers.CreateAmbientNoise(point.AmbientNoiseStatus));
        }

        /// <summary>
        /// MCL and UCL points have no source for the threshold-only fields, so the secondary
        /// response is Absent, both extra intensities are NaN in dB HL, and ambient noise is null.
        /// Signal and masking come from the ParserHelpers versions, not from this class's own
        /// helpers.
        /// </summary>
        private TonePoint CreateMeasurement(TMeasCond measCond, TTonePoint point, bool channel1IsStimulus)
        {
            return new TonePoint(
                GetResponse(point.Status),
                point.Freq1,
                 ParserHelpers.GetSignalIntensity(point, channel1IsStimulus ? measCond.dBWeighting1 : measCond.dBWeighting2, channel1IsStimulus),
                point.Freq2,
                ParserHelpers.GetMaskingIntensity(point, channel1IsStimulus ? measCond.dBWeighting2 : measCond.dBWeighting1, channel1IsStimulus),
                Response.Absent,
                Intensity.InHL(double.NaN),
                Intensity.InHL(double.NaN),
                null);
        }

        /// <summary>
        /// Starts from Heard and overrides only four statuses. Every other status, including
        /// NoResponse and Invalid, yields Heard; on the threshold path those two never reach this
        /// point because IsDefined has already dropped them.
        /// </summary>
        private static Response GetResponse(TPointStatus status)
        {
            var response = Response.Heard;

            switch (status)
            {
                case TPointStatus.NotHeard:
                    response = Response.NotHeard;
                    break;
                case TPointStatus.ResponseTooLoud:
                    response = Response.Uncomfortable;
                    break;
                case TPointStatus.HighPowerLimitReached:
                    response = Response.PowerLimit;
                    break;
                case TPointStatus.UnmaskableNoResponse:
                    response = Response.UnmaskableNoResponse;
                    break;
            }
            return response;
        }

        /// <summary>
        /// A point counts only if it has a real frequency, meaning neither 0 nor the -32767 absent
        /// marker, and a usable status. The checks run in order, so a power-limit or unmaskable
        /// point with frequency 0 is still rejected. Power-limit and unmaskable statuses are kept,
        /// Invalid, NoResponse, Sarting and Unknown are dropped, and any other status is kept.
        /// </summary>
        public bool IsDefined(TToneTHRPoint point)
        {
            if (point.Freq1 == 0)
            {
                return false;
            }
            if (point.Freq1 == -32767)
            {
                return false;
            }
            if (point.Status == TPointStatus.Invalid)
            {
                return false;
            }
            if (point.Status == TPointStatus.HighPowerLimitReached)
            {
                return true;
            }
            if (point.Status == TPointStatus.UnmaskableNoResponse)
            {
                return true;
            }
            if (point.Status == TPointStatus.NoResponse)
            {
                return false;
            }
            if (point.Status == TPointStatus.Sarting)
            {
                return false;
            }
            if (point.Status == TPointStatus.Unknown)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Masking reads the non-stimulus channel. Unlike signal intensity, an absent level gives
        /// null instead of a NaN Intensity; for example, Intensity2 = -32767 with channel 1 as
        /// stimulus yields null.
        /// </summary>
        private static Intensity GetMaskingIntensity(TTonePoint tonePoint, TdBWeighting weighting, bool channel1IsStimulus)
        {
            double db10 = GetLevel(channel1IsStimulus ? tonePoint.Intensity2 : tonePoint.Intensity1);
            Intensity.IntensityUnit unit = GetUnit(weighting);
            if (double.IsNaN(db10))
            {
                return null;
            }
            return new Intensity(db10, unit);
        }

        /// <summary>
        /// Unlike the masking helper, an absent level still produces an Intensity, whose value is
        /// NaN.
        /// </summary>
        private static Intensity GetIntensity(short db10, TdBWeighting weighting)
        {
            return new Intensity(GetLevel(db10), GetUnit(weighting));
        }

        /// <summary>
        /// Levels are stored in tenths of a decibel: 255 becomes 25.5, -30 becomes -3.0, and -32767
        /// becomes NaN.
        /// </summary>
        private static double GetLevel(short db10)
        {
            if (db10 == -32767)
            {
                return double.NaN;
            }
            return db10 / 10.0;
        }

        /// <summary>
        /// Signal reads the stimulus channel: Intensity1 when channel 1 is the stimulus, otherwise
        /// Intensity2.
        /// </summary>
        private static Intensity GetSignalIntensity(TTonePoint tonePoint, TdBWeighting weighting, bool channel1IsStimulus)
        {
            return GetIntensity(channel1IsStimulus ? tonePoint.Intensity1 : tonePoint.Intensity2, weighting);
        }

        /// <summary>
        /// Only SPL weighting gives dB SPL; every other weighting, including unlisted values, is
        /// treated as dB HL.
        /// </summary>
        private static Intensity.IntensityUnit GetUnit(TdBWeighting weighting)
        {
            if (weighting == TdBWeighting.SPL)
            {
                return Intensity.IntensityUnit.DecibelSpl;
            }
            return Intensity.IntensityUnit.DecibelHL;
        }


    }
}
