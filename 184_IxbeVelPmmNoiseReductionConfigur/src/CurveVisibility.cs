/*
 * Maps every curve, including Measured, Fit and Virtual, to a visibility flag that is true by
 * default. Clone copies the pairs into an instance created without defaults.
 */
using System.Collections.Generic;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;

namespace IxbeVel.Pmm.NoiseReductionConfigurationModel
{
    internal class CurveVisibility : Dictionary<Curves, bool>, ICurveVisibility
    {
        public CurveVisibility(bool initialize = true)
        {
            if (initialize)
            {
                Add(Curves.Original, true);
                Add(Curves.Smooth, true);
                Add(Curves.Wavelet, true);
                Add(Curves.BayesShrink, true);
                Add(Curves.BayesShrinkWavelet, true);
                Add(Curves.SureShrink, true);
                Add(Curves.Measured, true);
                Add(Curves.Fit, true);
                Add(Curves.Virtual, true);
            }
        }

        public object Clone()
        {
            // Starts empty so that re-adding the copied keys cannot throw on duplicates.
            var curveVisibility = new CurveVisibility(initialize: false);
            foreach (var item in this)
            {
                curveVisibility.Add(item.Key, item.Value);
            }
            return curveVisibility;
        }
    }
}
