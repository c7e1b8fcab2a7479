/*
 * Builds a SiSiTest from a measurement's SISI audiograms: one measurement per ear that is present,
 * plus the left and right comments. ParseMeasurements returns null when the audiograms are missing
 * or when neither ear has data. Each ear's conditions hold only the ear and a transducer. Its
 * points are mapped one by one, with missing values replaced by NaN, zero or null.
 */
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.SiSiModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    internal static class SiSiParser
    {
        internal static SiSiTest ParseSiSi(IAudioMeasurement content, IDebug debug)
        {
            // The null-conditional chain gives null comments when the audiograms or an ear are
            // missing, rather than throwing.
            return new SiSiTest(ParseMeasurements(content.SisiAudiograms), content.SisiAudiograms?[EarStates.Left]?.Comment, content.SisiAudiograms?[EarStates.Right]?.Comment);
        }

        private static IEnumerable<SiSiMeasurement> ParseMeasurements(SisiAudiograms sisiAudiograms)
        {
            if (sisiAudiograms == null) return null;

            // A list is built as soon as either ear has data, and every ear that is present is included.
            if (sisiAudiograms[EarStates.Left]?.IsEmpty == false || sisiAudiograms[EarStates.Right]?.IsEmpty == false)
            {
                var measurements = new List<SiSiMeasurement>();
                if (sisiAudiograms[EarStates.Left] != null)
                    measurements.Add(new SiSiMeasurement(ParseSiSiMeasurementConditions(sisiAudiograms[EarStates.Left].MeasCond,Ear.Left), CurveParser(sisiAudiograms[EarStates.Left].Curve)));
                if (sisiAudiograms[EarStates.Right] != null)
                    measurements.Add(new SiSiMeasurement(ParseSiSiMeasurementConditions(sisiAudiograms[EarStates.Right].MeasCond,Ear.Right), CurveParser(sisiAudiograms[EarStates.Right].Curve)));
                return measurements;
            }
            return null;

        }

        private static MeasurementConditions ParseSiSiMeasurementConditions(MeasCond measCond, Ear ear)
        {
            // Unlike the point fields below, SignalOutput1 and TransType1 are read with .Value, so
            // both must be set on every ear that is included.
            return new MeasurementConditions(ear, ParserHelper.GetTransducer(measCond.SignalOutput1.Value, measCond.TransType1.Value));
        }

        private static IEnumerable<SiSiPoint> CurveParser(SisiPointSortedList curve)
        {
           // Select is lazy, so points are built each time the sequence is enumerated, in the
           // sorted list's key order.
           return curve.Values.Select(x => ParseSiSiPoint(x));
        }

        private static SiSiPoint ParseSiSiPoint(SisiPoint point)
        {
            // Missing fields get fallbacks: frequency and modulation size become NaN, the counts
            // become 0, and either intensity becomes null. NoOfIncrements is passed on as the
            // number of reversals.
            var frequency = point.Freq1 ?? double.NaN;
            var numberOfHits = point.NoOfHits ?? 0;
            var numberOfReversals = point.NoOfIncrements ?? 0;
            Intensity level = point.Intensity1 == null ? null : new Intensity(ParserHelper.GetIntensityInDb(point.Intensity1.Value), Intensity.IntensityUnit.DecibelHearingLevel);
            Intensity soundPressureLevel = point.Intensity2 == null ? null : new Intensity(ParserHelper.GetIntensityInDb(point.Intensity2.Value), Intensity.IntensityUnit.DecibelHearingLevel);
            double modulationSize = point.ModSize == null ? double.NaN : ParserHelper.GetIntensityInDb(point.ModSize.Value);

            return new SiSiPoint(frequency, level, soundPressureLevel, modulationSize, numberOfHits, numberOfReversals);
        }
    }
}
