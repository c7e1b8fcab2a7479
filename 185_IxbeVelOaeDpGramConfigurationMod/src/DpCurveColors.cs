using System.Collections.Generic;
using System.Windows.Media;
using IxbeVel.Oae.DpGramConfigurationModel.Interface;

namespace IxbeVel.Oae.DpGramConfigurationModel
{
    /// <summary>
    /// The colors for the 4 block graphs and the 2 DP-Gram graph.
    /// </summary>
    internal class DpCurveColors : Dictionary<DpCurve, Color>, IDpCurveColors
    {
        /// <summary>
        /// Initializes the colors
        /// </summary>
        /// <param name="initialize">Should the defaults be initialized or a empty list be created to be filled later on (e.g. as predecessor of a cloned list)</param>
        public DpCurveColors(bool initialize = true)
        {
            // Without defaults the dictionary stays empty, so a clone can add every key itself
            // without Add throwing on a key that already exists.
            if (initialize)
            {
                // All six curves get an entry here, so a lookup by any curve in a default set
                // finds a colour.
                Add(DpCurve.Alpha, GetBrushFromHexValue("#734C9E")); //PurpleBlue
                Add(DpCurve.Beta, GetBrushFromHexValue("#D45A29")); //Orange
                Add(DpCurve.Gamma, GetBrushFromHexValue("#5DAAB8")); //LightBlue
                Add(DpCurve.Delta, GetBrushFromHexValue("#338A3E")); //Green
                Add(DpCurve.DpLeft, GetBrushFromHexValue("#DE9DC0")); //Rose
                Add(DpCurve.DpRight, GetBrushFromHexValue("#E6D207")); //Yellow
            }
        }

        /// <inheritdoc />
        public object Clone()
        {
            // Built with false so the copied entries are the only ones; with defaults each Add
            // below would throw on a duplicate key.
            var clone = new DpCurveColors(false);
            foreach (var item in this)
            {
                // Color is a struct, so the clone holds its own values and later changes to either
                // dictionary do not reach the other.
                clone.Add(item.Key, item.Value);
            }
            return clone;
        }

        /// <summary>
        /// Get the brush for the hex string.
        /// </summary>
        /// <param name="hexString">The hex string e.g. #F14536FF</param>
        /// <returns>The brush instance</returns>
        /// <exception cref="System.FormatException">No valid hex value</exception>
        private Color GetBrushFromHexValue(string hexString)
        {
            // ColorConverter also accepts eight-digit #AARRGGBB; the six-digit values above come
            // out fully opaque.
            return (Color)ColorConverter.ConvertFromString(hexString);
        }
    }
}
