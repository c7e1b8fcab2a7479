/*
 * Two one-way WPF converters that replace NaN with placeholder text in the legend.
 * NanToDashConverter shows a dash, or the value with a percent sign. NANToNaConverter shows a
 * labelled dB difference, or N/A.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IxbeVel.Pmm.FreeStylePresentation.ViewModel.FreeStyleLegend {

    public class NanToDashConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            double indFinalPred = 0;
            if (value == null) {
                return value;
            }

            // A failed parse yields 0, not NaN, so unparsable text is shown with a percent sign as
            // it stands; the original value is formatted, not the parsed number.
            double.TryParse(value.ToString(), out indFinalPred);
            if (double.IsNaN(indFinalPred)) {
                return "-";
            }
            return string.Format("{0} %", value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
    public class NANToNaConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double diff = 0;
            if (value == null)
            {
                return value;
            }

            double.TryParse(value.ToString(), out diff);
            // Double.Equals treats NaN as equal to NaN, so this check matches even though NaN ==
            // NaN is false.
            if (diff.Equals(double.NaN))
            {
                return "Difference: N/A";
            }
            return string.Format("Difference: {0} dB", diff);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
