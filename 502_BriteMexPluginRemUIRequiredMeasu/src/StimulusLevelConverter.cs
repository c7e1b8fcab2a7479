/*
 * A one-way WPF converter that shows a required stimulus level as "65 dB", or as "Any" when it
 * equals Constants.AnySignalLevel.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using BriteMex.Plugin.Rem.UI.RequiredMeasurements.Interface;

namespace BriteMex.Plugin.Rem.UI.RequiredMeasurements
{
    /// <summary>
    /// Shows a required stimulus level: the level in dB, or "Any" for Constants.AnySignalLevel.
    /// </summary>
    public class StimulusLevelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value may be a boxed number or a string parsed with the invariant culture; null
            // converts to 0.
            int level = System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
            // For example, 65 gives "65 dB" in the current culture's digits.
            return level == Constants.AnySignalLevel ? "Any" : level.ToString(CultureInfo.CurrentCulture) + " dB";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding must be one-way; converting back always throws.
            throw new NotSupportedException();
        }
    }
}
