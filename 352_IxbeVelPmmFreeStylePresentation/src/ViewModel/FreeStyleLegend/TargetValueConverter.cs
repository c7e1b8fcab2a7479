/*
 * Builds the legend's target value text from a WPF multi-binding. Three values give the actual and
 * weighted RMS plus a pass/fail text, and four values add an A-weighted RMS before the pass/fail
 * text. Any other count, a missing or non-double number, or a number equal to zero gives an empty
 * string.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IxbeVel.Pmm.FreeStylePresentation.ViewModel.FreeStyleLegend {
    public class TargetValueConverter : IMultiValueConverter {
        /// <summary>
        /// Converts double to string with specific format.
		/// If a value is missing or zero, an empty string is returned.
        /// </summary>
        /// <param name="values">0 -  Target Value, 1 - Target Value Actual, 2 - Pass/Fail Valule</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>string</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            if (values.Length < 3) {
                return string.Empty;
            }
            if (values.Length == 3) {
                // The as double? casts give null unless the bound item is a boxed double, so an
                // int or string value leads to an empty result.
                var actualRms = values[0] as double?;
                var weightedRms = values[1] as double?;
				var passOrFail = values[2] as string;
				if (!actualRms.HasValue || !weightedRms.HasValue) {
                    return string.Empty;
                }
                // NaN is not equal to zero, so a NaN weighted value passes this check and is shown
                // as N/A below; a NaN actual value is printed as the double's own NaN text.
                if (actualRms.Value.Equals(0) || weightedRms.Value.Equals(0)) {
                    return string.Empty;
                }
                string weightedTargetValue = double.IsNaN(weightedRms.Value) ? "N/A" : weightedRms.Value.ToString();
                // For example, 65, 63.5 and "Pass" give "65 (63.5) dB - Pass".
                return string.Format("{0} ({1}) dB - {2}", actualRms.Value, weightedTargetValue, passOrFail);
            }
            if (values.Length == 4)
            {
                var actualRms = values[0] as double?;
                var weightedRms = values[1] as double?;
                var aWeigtedRms = values[2] as double?;
                var passOrFail = values[3] as string;
                if (!actualRms.HasValue || !weightedRms.HasValue || !aWeigtedRms.HasValue)
                {
                    return string.Empty;
                }
                if (actualRms.Value.Equals(0) || weightedRms.Value.Equals(0) || aWeigtedRms.Value.Equals(0))
                {
                    return string.Empty;
                }

                string weightedTargetValue = double.IsNaN(weightedRms.Value) ? "N/A" : weightedRms.Value.ToString();
                string aWeightedtargetValue = double.IsNaN(aWeigtedRms.Value) ? "N/A" : aWeigtedRms.Value.ToString();
                // Doubled braces print literal braces: 65, 63.5, 60 and "Pass" give "65 dB (63.5)
                // {60} dBA- Pass".
                return string.Format("{0} dB ({1}) {{{2}}} dBA- {3}", actualRms.Value, weightedTargetValue, aWeightedtargetValue, passOrFail);
            }

            return string.Empty;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
