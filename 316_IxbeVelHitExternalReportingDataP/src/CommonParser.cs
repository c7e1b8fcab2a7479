/*
 * Converts HIT driver data into reporting types: an ear value into EarStates, and lists of
 * frequency-response or input/output points into MeasurementPoint sequences. Both curve methods
 * build a new list and return it empty when given null, so callers never get null from them. The
 * I/O variant puts one caller-supplied frequency on every point.
 */
using System.Collections.Generic;
using IxbeVel.Hit.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using BriteMex.Drivers.AuricalHit;
using BriteMex.Plugin;
using GndEar = IxbeVel.Hit.Interface.Ear;
namespace IxbeVel.Hit.ExternalReportingDataProvider
{
    public class CommonParser
    {
        /// <summary>
        /// Left and Right map one to one. Any other value is reported through debug.Fail and then
        /// yields BothEars, so the caller still gets a value whenever Fail returns.
        /// </summary>
        internal static EarStates ConvertToEarStates(GndEar ear, IDebug debug)
        {
            switch (ear)
            {
                case GndEar.Left:
                    return EarStates.LeftEar;
                case GndEar.Right:
                    return EarStates.RightEar;
                default:
                    debug.Fail("Unexpected value of ear");
                    return EarStates.BothEars;
            }
        }

        internal static IEnumerable<MeasurementPoint> ParceFrequencyMeasurementCurve(List<FrequencyPoint> curve)
        {
            var parserCurve = new List<MeasurementPoint>();
            if (curve != null)
                foreach (var measurementPoint in curve)
                {
                    parserCurve.Add(ParseMeasurementPoint(measurementPoint));
                }
            return parserCurve;
        }
        private static MeasurementPoint ParseMeasurementPoint(FrequencyPoint measurementPoint)
        {
            // The frequency goes through an (int) cast, so a fractional value such as 1000.7
            // becomes 1000. Input and output pass through unchanged.
            return new MeasurementPoint((int)measurementPoint.Freq, measurementPoint.Input, measurementPoint.Output);
        }

        internal static IEnumerable<MeasurementPoint> ParceIoMeasurementCurve(List<InputOutputPoint> curve, int frequency)
        {
            var parserCurve = new List<MeasurementPoint>();
            if (curve != null)
                foreach (var item in curve)
                    parserCurve.Add(ParseInputOutputPoint(item, frequency));
            return parserCurve;
        }

        private static MeasurementPoint ParseInputOutputPoint(InputOutputPoint item, int frequency)
        {
            return new MeasurementPoint(frequency, item.Input, item.Output);
        }
    }
}
