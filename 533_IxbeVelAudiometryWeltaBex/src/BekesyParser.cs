/*
 * Converts the Bekesy curves of a deserialized audio session into BekesyTest measurements. The
 * constructor walks each curve, derives its measurement conditions, converts its points and stores
 * the resulting list in Measurements. Ear and transducer both come from the channel that
 * Channel1IsStimulus picks, so they always describe the same channel. Levels stored as tenths of a
 * dB become doubles, and a sentinel value for undefined levels becomes NaN.
 */
using IxbeVel.Audiometry.ActionDeserializer.Interface;
using IxbeVel.Audiometry.BekesyModel.Interface;
using IxbeVel.Audiometry.Interface;
using static IxbeVel.Audiometry.Interface.Intensity;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Audiogram.Aud200_12XML;
using System.Collections.Generic;
using BekesyCurve = BriteMex.Data.Audiogram.Aud200_8.BekesyCurve;
using AudBekesyPoint = BriteMex.Data.Audiogram.Aud200_8.BekesyPoint;
using AudFrequencyUpdateMethod = BriteMex.Data.Audiogram.Aud200_8.FrequencyUpdateMethod;

namespace IxbeVel.Audiometry.WeltaBex
{
    public class BekesyParser : BekesyTest
    {
        /// <summary>
        /// Marks an undefined level in the stored data; ParseLevel turns it into NaN instead of
        /// dividing it.
        /// </summary>
        private const int UndefInt = -32767;

        public BekesyParser(TAudioSession audSession) :
            base()
        {
            List<BekesyMeasurement> measurements = new List<BekesyMeasurement>();

            // Curves are handled in stored order, one measurement per curve, so an empty curve
            // list leaves Measurements empty.
            foreach (BekesyCurve measurement in audSession.Bekesy.Curves)
            {
                BekesyMeasurement newMeasurement = new BekesyMeasurement(ParseMeasurementConditions(measurement), ParseCurve(measurement.Curve));

                measurements.Add(newMeasurement);
            }

            Measurements = measurements;
        }

        private MeasurementConditions ParseMeasurementConditions(BekesyCurve measurement)
        {
            // The intensity unit is fixed to dBHL rather than read from the curve.
            MeasurementConditions cond = new MeasurementConditions(ParseEar(measurement), ParseTransducer(measurement), IntensityUnit.dBHL, ParseFrequencyUpdateMethod(measurement), ParseSignalType(measurement));

            return cond;
        }

        private IEnumerable<BekesyPoint> ParseCurve(IEnumerable<AudBekesyPoint> curve)
        {
            List<BekesyPoint> points = new List<BekesyPoint>();

            // Point order is kept, and each point's frequency is copied unchanged.
            foreach (AudBekesyPoint point in curve)
            {
                // Both intensities are stored in tenths of a dB and are converted by ParseLevel.
                double level2 = ParseLevel(point.Intensity2);

                points.Add(new BekesyPoint(point.Freq, ParseLevel(point.Intensity1), level2));
            }

            return points;
        }

        private Ear ParseEar(BekesyCurve measurement)
        {
            // Whatever ear the helper reports for the chosen output, anything other than Ears.Left
            // maps to Ear.Right.
            return ParserHelpers.GetEar(Channel1IsStimulus(measurement) ? measurement.SignalOutput1 : measurement.SignalOutput2) == Ears.Left ? Ear.Left : Ear.Right;
        }

        private bool Channel1IsStimulus(BekesyCurve measurement)
        {
            // Channel 1 is chosen when it qualifies as stimulus and also when neither channel
            // qualifies; channel 2 is chosen only when channel 1 fails the check and channel 2
            // passes it.
            if (IsChannel1StimulusSignal(measurement.SignalType1, measurement.SignalOutput1, measurement.TransType1) ||
                !IsChannel1StimulusSignal(measurement.SignalType2, measurement.SignalOutput2, measurement.TransType2))
                return true;

            return false;
        }

        /// <summary>
        /// Used for either channel despite its parameter names: a channel counts as stimulus only
        /// if its signal type is a stimulus type, its output is not soLeftAid and its transducer
        /// type is not ttRecorded.
        /// </summary>
        private bool IsChannel1StimulusSignal(TSignalType signalType1, TSignalOutput signalOutput1, TTransType transType1)
        {
            bool isStimulus = ParserHelpers.IsStimulusSignal(signalType1);

            if ((signalOutput1 != TSignalOutput.soLeftAid && transType1 != TTransType.ttRecorded) && isStimulus)
                return true;

            return false;
        }

        private Transducer ParseTransducer(BekesyCurve measurement)
        {
            // The transducer is taken from whichever channel carries the stimulus, as for the ear.
            return Channel1IsStimulus(measurement)
                ? ParserHelpers.GetTransducer(measurement.SignalOutput1, measurement.TransType1, string.Empty)
                : ParserHelpers.GetTransducer(measurement.SignalOutput2, measurement.TransType2, string.Empty);
        }

        private FrequencyUpdateMethod ParseFrequencyUpdateMethod(BekesyCurve measurement)
        {
            // The two enums are named differently: Continuous becomes SemiContinuous and Discrete
            // becomes Manual, while any value not listed yields Unknown.
            switch (measurement.FrequencyUpdateMethod)
            {
                case AudFrequencyUpdateMethod.Continuous:
                    return FrequencyUpdateMethod.SemiContinuous;

                case AudFrequencyUpdateMethod.Discrete:
                    return FrequencyUpdateMethod.Manual;

                case AudFrequencyUpdateMethod.Logarithmic:
                    return FrequencyUpdateMethod.Logarithmic;

                default:
                    return FrequencyUpdateMethod.Unknown;
            }
        }

        private SignalType ParseSignalType(BekesyCurve measurement)
        {
            return measurement.IsPulsed ? SignalType.Pulsed : SignalType.Continuous;
        }

        private double ParseLevel(short intensity)
        {
            // For example 355 becomes 35.5, -105 becomes -10.5, and -32767 becomes NaN.
            return intensity == UndefInt ? double.NaN : intensity / 10.0;
        }
    }
}
