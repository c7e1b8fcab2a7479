using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.Interface;

namespace IxbeVel.Pmm.CommonPresentation
{
    /// <summary>
    /// Fallback UCL prediction that needs no fitting details. A measured UCL curve always takes
    /// precedence.
    /// </summary>
    [RegisterType(typeof (ISimpleUclPredictionProvider))]
    public class SimpleUclPredictionProvider : ISimpleUclPredictionProvider, IUclPredictionProvider, IGlobalSingletonDependency
    {
        public IEnumerable<CurvePoint> GetPredictedUcl(IEnumerable<CurvePoint> htlCurve, IEnumerable<CurvePoint> uclCurve, Ear ear, FittingMode fittingMode)
        {
            if (uclCurve != null && uclCurve.Any())
            {
                return uclCurve;
            }

            if (htlCurve != null && htlCurve.Any())
            {
                // Predicts a point for each threshold point. The result is evaluated lazily, so it
                // is recomputed on each enumeration.
                return htlCurve.Select(PredictUclPoint);
            }

            // With no data at all, returns a single 1 kHz point predicted from a 0 dB threshold,
            // which gives 110.
            return new List<CurvePoint> { PredictUclPoint(new CurvePoint(1000, 0)) };
        }

        private CurvePoint PredictUclPoint(CurvePoint input)
        {
            return new CurvePoint(input.Frequency, PredictUclLevel(input.Level));
        }

        /// <summary>
        /// Flat 110 below 40 dB, then rising by half the excess: a 70 dB threshold gives
        /// (70-40)/2+110 = 125.
        /// </summary>
        private static double PredictUclLevel(double htlLevel)
        {
            if (htlLevel < 40)
            {
                return 110;
            }

            return (htlLevel - 40) / 2 + 110;
        }
    }
}
