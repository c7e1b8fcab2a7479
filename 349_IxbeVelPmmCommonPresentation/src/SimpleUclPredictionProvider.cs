/*
 * Predicts uncomfortable loudness levels from hearing thresholds with a fixed per-point rule. It
 * offers the rule through the CurvePoint-based provider interfaces and, through IUclPrediction, on
 * ICurve. Measured UCL data wins whenever it has points. Otherwise each threshold point is mapped
 * on its own and keeps its frequency.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.Interface.Hl2Spl;
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;
using ValdaVan.Modules.Common.Hl2Spl.UclPredicter.Interface;
using FittingMode = IxbeVel.Pmm.Interface.FittingMode;

namespace IxbeVel.Pmm.CommonPresentation
{
    [RegisterType(typeof (ISimpleUclPredictionProvider))]
    [RegisterType(typeof (IUclPrediction))]
    public class SimpleUclPredictionProvider : ISimpleUclPredictionProvider, IUclPredictionProvider, IUclPrediction, IGlobalSingletonDependency
    {
        /// <summary>
        /// Order of preference: measured UCL points, then thresholds, then a single point at 1000
        /// Hz predicted from level 0, giving 110. The ear and fittingMode do not affect the result.
        /// </summary>
        public IEnumerable<CurvePoint> GetPredictedUcl(IEnumerable<CurvePoint> htlCurve, IEnumerable<CurvePoint> uclCurve, Ear ear, FittingMode fittingMode)
        {
            if (uclCurve != null && uclCurve.Any())
            {
                return uclCurve;
            }

            if (htlCurve != null && htlCurve.Any())
            {
                // Select is lazy, so the rule runs again on each enumeration of the result.
                return htlCurve.Select(PredictUclPoint);
            }

            return new List<CurvePoint> { PredictUclPoint(new CurvePoint(1000, 0)) };
        }

        /// <summary>
        /// The UCL prediction that UclPredictionProvider hands the fitting details to: the same
        /// rule on the threshold curve, so the fitting details do not change it. Null without a
        /// threshold curve.
        /// </summary>
        ICurve IUclPrediction.GetPredictedUcl(ICurve htlCurve, ICurve uclCurve, Transducer transducer, Coupler coupler, Earpiece earpiece, ReugOrientation orientation, ICurve appliedReugCurve, ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface.FittingMode fittingMode, DateTime? dateOfBirth, DateTime? sessionDate)
        {
            if (htlCurve == null)
            {
                return null;
            }

            // The ear and mode passed here are fixed values, since GetPredictedUcl does not use
            // them in its result.
            var predicted = GetPredictedUcl(htlCurve.Select(x => new CurvePoint(x.Frequency, x.Level)), uclCurve?.Select(x => new CurvePoint(x.Frequency, x.Level)), Ear.Left, FittingMode.RealEar);
            return new HlCurve(predicted.Select(x => (IPoint)new ScalePoint(x.Frequency, x.Level)).ToList());
        }

        private CurvePoint PredictUclPoint(CurvePoint input)
        {
            return new CurvePoint(input.Frequency, PredictUclLevel(input.Level));
        }

        /// <summary>
        /// Thresholds below 40 give 110. From 40 up the result rises half a unit per unit: 40 gives
        /// 110, 60 gives (60 - 40) / 2 + 110 = 120, and 100 gives 140.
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
