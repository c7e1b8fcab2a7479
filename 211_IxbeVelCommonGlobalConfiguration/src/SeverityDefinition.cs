/*
 * An ordered list of severity bands that also serves as ISeverityPoints. Clone returns a new list
 * of the same bands, and LoadDefaults appends six preset bands.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace IxbeVel.Common.GlobalConfigurationModel.Interface
{
    public class SeverityDefinition : List<SeverityPoint>, ISeverityPoints
    {
        #region ICloneable
        public object Clone()
        {
            SeverityDefinition clone = new SeverityDefinition();
            // SeverityPoint is a struct, so AddRange copies each band by value, and editing the
            // clone's items leaves this list unchanged.
            clone.AddRange(this);
            return clone;
        }
        #endregion

        /// <summary>
        /// Appends rather than replaces, so calling it on a non-empty list, or twice, gives
        /// duplicate bands.
        /// </summary>
        public void LoadDefaults()
        {
            // The bands are contiguous: each upper bound equals the next lower bound, for example
            // Mild at 25 to 40 meets Moderate at 40 to 56. The gray colors darken from band to
            // band.
            Add(new SeverityPoint("Normal", -10, 25, (Color)ColorConverter.ConvertFromString("#F2F2F2")));
            Add(new SeverityPoint("Mild", 25, 40, (Color)ColorConverter.ConvertFromString("#E6E6E6")));
            Add(new SeverityPoint("Moderate", 40, 56, (Color)ColorConverter.ConvertFromString("#D8D8D8")));
            Add(new SeverityPoint("Moderate-to-Severe", 56, 70, (Color)ColorConverter.ConvertFromString("#BDBDBD")));
            Add(new SeverityPoint("Severe", 70, 90, (Color)ColorConverter.ConvertFromString("#A4A4A4")));
            Add(new SeverityPoint("Profound", 90, 200, (Color)ColorConverter.ConvertFromString("#848484")));
        }
    }

}
