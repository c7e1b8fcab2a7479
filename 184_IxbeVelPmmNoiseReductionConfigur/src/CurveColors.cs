/*
 * Maps noise-reduction curves to WPF colors, filled by default with six fixed hex colors;
 * Measured, Fit and Virtual get no color here. Clone copies the pairs one by one into an instance
 * built without those defaults.
 */
using System.Collections.Generic;
using System.Windows.Media;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;

namespace IxbeVel.Pmm.NoiseReductionConfigurationModel
{
    internal class CurveColors : Dictionary<Curves, Color>, ICurveColors
    {
        public CurveColors(bool initialize = true)
        {
            if (initialize)
            {
                Add(Curves.Original, GetBrushFromHexValue("#734C9E"));
                Add(Curves.Smooth, GetBrushFromHexValue("#D45A29"));
                Add(Curves.Wavelet, GetBrushFromHexValue("#5DAAB8"));
                Add(Curves.BayesShrink, GetBrushFromHexValue("#338A3E"));
                Add(Curves.BayesShrinkWavelet, GetBrushFromHexValue("#DE9DC0"));
                Add(Curves.SureShrink, GetBrushFromHexValue("#E6D207"));
            }
        }

        public object Clone()
        {
            // Built with initialize false so the copy starts empty; copying into a pre-filled
            // instance would make Dictionary.Add throw on the first duplicate key.
            var curveColors = new CurveColors(initialize: false);
            foreach (var item in this)
            {
                curveColors.Add(item.Key, item.Value);
            }
            return curveColors;
        }

        private Color GetBrushFromHexValue(string hexString)
        {
            var converted = ColorConverter.ConvertFromString(hexString);
            // A null conversion result becomes black instead of failing the unboxing cast to
            // Color.
            return (converted != null) ? (Color)converted : Colors.Black;
        }
    }
}
