using System;
using System.Collections.Generic;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.CommonPresentation.ViewModel;
using IxbeVel.Pmm.FreeStylePresentation.ViewModel;
using IxbeVel.Pmm.FreeStylePresentation.ViewModel.FreeStyleLegend;
using IxbeVel.Pmm.Interface;
using Math = System.Math;

namespace IxbeVel.Pmm.FreeStylePresentation {
    public static class FreeStyleUtility {
        /// <summary>
        /// Converts each level plus its A-weighting correction to power, sums the powers and
        /// converts back. Points whose level is NaN are skipped.
        /// </summary>
        public static double GetWeigthtedRms(IEnumerable<CurvePoint> points) {
            double sum = 0;
            foreach(CurvePoint cp in points) {
                if (!double.IsNaN(cp.Level)) {
                    sum += Math.Pow(10, (cp.Level + IxbeVel.Pmm.CommonPresentation.Utility.PmmUtility.AWeightingCorrection(cp.Frequency)) / 10);
                }
            }
            // Returns ten times the level in dB, truncated. For example, two points at 60 dB after
            // correction give 10*log10(2e6) ≈ 63.01 dB, so the result is 630. With no usable
            // points the result is NaN.
            if (sum == 0) {
                return double.NaN;
            }
            return (int) (100*Math.Log10(sum));
        }
    }
}
