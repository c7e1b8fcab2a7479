/*
 * Maps each DP-IO curve to a display colour, optionally filled with six defaults parsed from hex
 * strings, and can copy itself entry by entry.
 */
using System.Collections.Generic;
using System.Windows.Media;
using IxbeVel.Oae.DpIoConfigurationModel.Interface;

namespace IxbeVel.Oae.DpIoConfigurationModel
{
    internal class DpIoCurveColors : Dictionary<DpIoCurve, Color>, IDpIoCurveColors
    {
        public DpIoCurveColors(bool initialize = true)
        {
            if (initialize)
            {
                Add(DpIoCurve.L1, GetBrushFromHexValue("#734C9E"));
                Add(DpIoCurve.L2, GetBrushFromHexValue("#D45A29"));
                Add(DpIoCurve.R1, GetBrushFromHexValue("#5DAAB8"));
                Add(DpIoCurve.R2, GetBrushFromHexValue("#338A3E"));
                Add(DpIoCurve.SL1, GetBrushFromHexValue("#DE9DC0"));
                Add(DpIoCurve.SR1, GetBrushFromHexValue("#E6D207"));
            }
        }

        public object Clone()
        {
            // Passing false is required: the default constructor would already add all six keys,
            // and Add would then throw ArgumentException on the first copied key.
            var clone = new DpIoCurveColors(false);
            foreach (var kvp in this)
            {
                clone.Add(kvp.Key, kvp.Value);
            }

            return clone;
        }

        /// <summary>
        /// ColorConverter parses the hex string into a boxed Color, which the cast unboxes.
        /// </summary>
        private Color GetBrushFromHexValue(string hexString)
        {
            return (Color)ColorConverter.ConvertFromString(hexString);
        }
    }
}
