/*
 * Converts one raw Bekesy curve into a BekesyMeasurement: conditions built through
 * BekesyMeasurementConditionsHelper, plus a point list in the curve's own index order.
 */
using System.Collections.Generic;

using IxbeVel.Audiometry.BekesyModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using BriteMex.Data.Audiogram.Aud200_8;
using BekesyPoint = IxbeVel.Audiometry.BekesyModel.Interface.BekesyPoint;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    internal static class BekesyMeasurementHelper
    {
        internal static BekesyMeasurement ParseBekesyMeasurement(BekesyCurve curve, IDebug debug)
        {
            return new BekesyMeasurement(
                ParseCondition(curve, debug),
                ParseCurve(curve));
        }

        static MeasurementConditions ParseCondition(BekesyCurve curve, IDebug debug)
        {
            return BekesyMeasurementConditionsHelper.ParseBekesyConditions(
                curve.FrequencyUpdateMethod,
                Interface.Intensity.IntensityUnit.DbSpl,
                curve.SignalType1,
                curve.SignalOutput1,
                curve.TransType1,
                curve.IsPulsed,
                debug);
        }


        static IEnumerable<BekesyPoint> ParseCurve(BekesyCurve curve)
        {
            List<BekesyPoint> list = new List<BekesyPoint>();

            for (int n = 0; n < curve.Curve.Count; n++)
            {
                var measurement = curve.Curve[n];
                // Each point keeps its frequency as stored and converts both intensities with
                // GetIntensityInDb.
                list.Add(new BekesyPoint(
                        measurement.Freq,
                        ParserHelper.GetIntensityInDb(measurement.Intensity1),
                        ParserHelper.GetIntensityInDb(measurement.Intensity2)));
            }

            return list;
        }
    }
}
