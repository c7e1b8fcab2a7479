/*
 * Builds a DliTest from the left and right DLI audiograms of a measurement. Each ear that is
 * present yields one DliMeasurement, with left added before right. Conditions come from the
 * audiogram's first signal settings, and points come from its curve. Each ear's comment is passed
 * alongside. When DLIAudiograms is null, both sources and comments are null and the measurement
 * list is empty.
 */
using System.Collections.Generic;

using NorsaVel.NoahDataTypeCodes;
using IxbeVel.Audiometry.DliModel.Interface;
using IxbeVel.Audiometry.Interface;
using static IxbeVel.Audiometry.Interface.Intensity;
using BriteMex.Data.Audiogram.AudCommon;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    internal static class DliParser
    {
        internal static DliTest ParseDli(IAudioMeasurement content, IDebug debug)
        {
            return new DliTest(
                                ParseMeasurements(
                                    content.DLIAudiograms?[EarStates.Left],
                                    content.DLIAudiograms?[EarStates.Right]),
                                content.DLIAudiograms?[EarStates.Left]?.Comment,
                                content.DLIAudiograms?[EarStates.Right]?.Comment);
        }


        static IEnumerable<DliMeasurement> ParseMeasurements(DLIAudiogram leftSource, DLIAudiogram rightSource)
        {
            List<DliMeasurement> list = new List<DliMeasurement>();

            if (leftSource != null)
            {
                list.Add(ParseMeasurement(Ear.Left, leftSource));
            }

            if (rightSource != null)
            {
                list.Add(ParseMeasurement(Ear.Right, rightSource));
            }

            return list;
        }

        static DliMeasurement ParseMeasurement(Ear ear, DLIAudiogram source)
        {
            return new DliMeasurement(ParseConditions(ear, source), ParseCurve(source.Curve));
        }

        static IEnumerable<DliPoint> ParseCurve(DLIPointSortedList curve)
        {
            List<DliPoint> list = new List<DliPoint>();

            // Casting to SortedList and reading Values yields points in ascending key order; keys
            // inserted as 2, 0, 1 come out as 0, 1, 2.
            foreach (DLIPoint point in ((SortedList<int, DLIPoint>)curve).Values)
            {
                // Freq1 is used as stored; both intensities and ModSize are converted with
                // GetIntensityInDb.
                list.Add(new DliPoint(point.Freq1.Value, ParserHelper.GetIntensityInDb(point.Intensity1.Value),
                    ParserHelper.GetIntensityInDb(point.Intensity2.Value), ParserHelper.GetIntensityInDb(point.ModSize.Value)));
            }
            return list;
        }

        static MeasurementConditions ParseConditions(Ear ear, DLIAudiogram source)
        {
            return new MeasurementConditions(ParseIntensity(source), ear, ParseTransducer(source));
        }

        static Transducer ParseTransducer(DLIAudiogram source)
        {
            return ParserHelper.GetTransducer(source.MeasCond.SignalOutput1.Value, source.MeasCond.TransType1.Value);
        }

        static IntensityUnit ParseIntensity(DLIAudiogram source)
        {
            // Only an HL weighting maps to DbHl; every other weighting is treated as DbSpl.
            return source.MeasCond.dBWeighting1 == TdBWeighting.HL ? IntensityUnit.DbHl : IntensityUnit.DbSpl;
        }
    }
}
