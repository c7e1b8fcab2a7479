/*
 * Turns four multi-binding values (suffix, time, dPE, test frequency text) into one legend label,
 * e.g. "A", 2.5, 3, "F" gives "A - 2.5 (3) dB - F", or an empty string when the inputs are
 * unusable.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IxbeVel.Pmm.RearPresentation.ViewModel.RearLegend
{
    public class TargetValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 4) { return string.Empty; }
            var suffix = values[0] as string;
            // Only boxed doubles pass this cast; an int bound here becomes null and empties the
            // label.
            double? time = values[1] as double?;
            double? dPE = values[2] as double?;
            var testFreqText = values[3] as string;

            if (!time.HasValue || !dPE.HasValue) { return string.Empty; }
            // Zero in either number hides the label, but a NaN dPE is still shown, as N/A.
            if (time.Value.Equals(0) || dPE.Value.Equals(0)) { return string.Empty; }
            var dPEText = double.IsNaN(dPE.Value) ? "N/A" : dPE.Value.ToString();
            return string.Format("{0} - {1} ({2}) dB - {3}", suffix, time.Value, dPEText, testFreqText);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
