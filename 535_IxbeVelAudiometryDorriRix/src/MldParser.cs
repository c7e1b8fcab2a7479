/*
 * Converts the MLD audiogram of one audio session into an Mld model holding at most one MldTest.
 * ParseMld reads the session's MLDAudiogram, and ParseMldAudiogram decides once which channel
 * carries the stimulus. It then builds the measurement conditions from that channel and maps each
 * valid curve point to an MldPoint. Each point's signal intensity comes from the stimulus channel
 * and its masking intensity from the other channel. Raw intensities are divided by ten, and the
 * value -32767 is treated as having no reading.
 */
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Audiometry.ActionDeserializer.Interface;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.MldModel.Interface;
using BriteMex.Data.Audiogram.Aud200;
using BriteMex.Data.Audiogram.Aud200_12XML;
using TAudioSession = BriteMex.Data.Audiogram.Aud200_12XML.TAudioSession;
using BriteMex.Data.Audiogram.Aud200_4;
using BriteMex.Data.Audiogram.AudCommon;
using Aid = IxbeVel.Audiometry.Interface.Aid;
using MldPresentationMode = IxbeVel.Audiometry.MldModel.Interface.MldPresentationMode;

namespace IxbeVel.Audiometry.DorriRix
{
    public class MldParser
    {
        private TAudioSession _audSession;

        public MldParser(TAudioSession audSession)
        {
            _audSession = audSession;
        }

        public Mld ParseMld()
        {
            var mldAudiogram = _audSession.MLDAudiogram;
            var mld = new Mld(
                ParseMldAudiogram(mldAudiogram)
            );
            return mld;
        }

        private IEnumerable<MldTest> ParseMldAudiogram(TMLDAudiogram mldAudiogram)
        {
            var mldTests = new List<MldTest>();
            // This single choice is reused for the conditions and for every point, so all of them
            // agree on which channel is signal and which is masking.
            var channel1IsStimulus = ParserHelpers.Channel1IsStimulus(mldAudiogram.MeasCond);

            var measCondition = GetMeasurementConditions(mldAudiogram.MeasCond, channel1IsStimulus);

            var mldTest = new MldTest(measCondition, new List<MldPoint>());
            var dataPoints = mldAudiogram.Curve.Where(IsDataPointWithData);

            foreach (var mldpoint in dataPoints)
            {
                if (mldpoint != null)
                {
                    var mldMeasurement = CreateMeasurement(mldAudiogram.MeasCond, mldpoint, channel1IsStimulus);
                    mldTest.AddPoint(mldMeasurement);
                }
            }

            // A test with no valid points is left out, so the result may be empty but never
            // contains an empty test.
            if (mldTest.Points.Any())
            {
                mldTests.Add(mldTest);
            }

            return mldTests;
        }

        private MldPoint CreateMeasurement(TMeasCond measCond, TMLDPoint mldpoint, bool channel1IsStimulus)
        {
            
            // Each weighting follows its intensity's channel. If channel 1 is the stimulus, the
            // signal uses Intensity1 with dBWeighting1 and the masking uses Intensity2 with
            // dBWeighting2. Otherwise the channels swap.
            return new MldPoint(
                mldpoint.Freq1,
                GetSignalIntensity(mldpoint, channel1IsStimulus ? measCond.dBWeighting1 : measCond.dBWeighting2, channel1IsStimulus),
                mldpoint.Freq2,
                GetMaskingIntensity(mldpoint, channel1IsStimulus ? measCond.dBWeighting2 : measCond.dBWeighting1, channel1IsStimulus),
                GetMldPresentationMode(mldpoint.MldPresentationMode)
            );
        }

        private MldPresentationMode GetMldPresentationMode(BriteMex.Data.Audiogram.AudCommon.MldPresentationMode
            mldPresentationMode)
        {
            switch (mldPresentationMode)
            {
                case BriteMex.Data.Audiogram.AudCommon.MldPresentationMode.Simultaneous:
                    return MldPresentationMode.Simultaneous;
                case BriteMex.Data.Audiogram.AudCommon.MldPresentationMode.MaskingGreaterSignal:
                    return MldPresentationMode.MaskingGreaterSignal;
                case BriteMex.Data.Audiogram.AudCommon.MldPresentationMode.SignalGreaterMasking:
                    return MldPresentationMode.SignalGreaterMasking;
                // Any source mode not matched above falls back to Simultaneous.
                default:
                    return MldPresentationMode.Simultaneous;
            }
        }

        private Intensity GetMaskingIntensity(TMLDPoint mldpoint, TdBWeighting weighting, bool channel1IsStimulus)
        {
            var signalIntensityUnit = Intensity.IntensityUnit.Level;
            if (weighting == TdBWeighting.A)
                signalIntensityUnit = Intensity.IntensityUnit.A;
            
            // Masking is optional: -32767 becomes null, so the point gets no masking Intensity at
            // all. Otherwise a raw value such as 455 becomes 45.5. Weighting A gives unit A, and
            // any other weighting gives Level.
            var intensityNullable =
                channel1IsStimulus ?
                (mldpoint.Intensity2 != -32767 ? (double?) (mldpoint.Intensity2 / 10.0) : null) :
                (mldpoint.Intensity1 != -32767 ? (double?)(mldpoint.Intensity1 / 10.0) : null); ;

            return intensityNullable != null ? new Intensity(intensityNullable.Value, signalIntensityUnit) : null;
        }

        private Intensity GetSignalIntensity(TMLDPoint mldpoint, TdBWeighting weighting, bool channel1IsStimulus)
        {
            var signalIntensityUnit = Intensity.IntensityUnit.Level;

            if (weighting == TdBWeighting.A)
                signalIntensityUnit = Intensity.IntensityUnit.A;

            // Unlike masking, the signal always gets an Intensity object. A raw -32767 becomes NaN
            // rather than null, and for example a raw 300 becomes 30.0.
            if (channel1IsStimulus)
            {
                return new Intensity(mldpoint.Intensity1 != -32767 ? mldpoint.Intensity1 / 10.0 : double.NaN, signalIntensityUnit);
            }
            return new Intensity(mldpoint.Intensity2 != -32767 ? mldpoint.Intensity2 / 10.0 : double.NaN, signalIntensityUnit);
        }

        private MeasurementConditions GetMeasurementConditions(TMeasCond measCond, bool channel1IsStimulus)
        {

            // The aided condition and the transducer follow the stimulus channel's fields, while
            // the hearing instrument description, transducer description and word list name are
            // shared by both channels.
            var aid = ParserHelpers.GetAidedCondition(channel1IsStimulus ? measCond.Condition1 : measCond.Condition2,
                measCond.HIDescr);
            var measurementConditions = new MeasurementConditions(
                ParserHelpers.GetTransducer(
                    channel1IsStimulus ? measCond.SignalOutput1 : measCond.SignalOutput2,
                    channel1IsStimulus ? measCond.TransType1 : measCond.TransType2,
                    measCond.TransDescr),
                aid,
                measCond.WordListName
            );

            return measurementConditions;
        }

    

        private bool IsDataPointWithData(TMLDPoint point)
        {
            // The null check comes first, so IsValid is never called on a null point.
            return point != null && point.IsValid();
        }
    }
}
