/*
 * Formats a bound double as text for display, showing NaN as NaNSymbol or a dash, and parses
 * edited text back into a double.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IxbeVel.Immittance.UIElements.Converters {

	[ExcludeFromCodeCoverage]
	public class DoubleToStringConverter : IValueConverter {

		private string ToDString(double d, object parameter) {
			if (double.IsNaN(d)) {
				if (NaNSymbol != null)
					return NaNSymbol;
				else
					return "-";
			}
			// A string parameter overrides Format for this call only.
			var format = parameter is string ? parameter as String : Format;
			// The format string and d.ToString use the current thread culture; the converter's
			// culture argument is not used.
			if (!string.IsNullOrWhiteSpace(format)) return d.ToString(format);
			return d.ToString();
		}

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			if (value is double) {
				return ToDString((double)value, parameter);
			} else
				return null;
		}

		public string Format { get; set; }

		public string NaNSymbol { get; set; }

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			// Non-double targets get NaN; a non-string value throws on the cast, and text that
			// parses in neither culture also gives NaN.
			if (targetType == typeof(double)) {
				var s = (string) value;

				double d;
				if (double.TryParse(s, out d)) return d;

				if (double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out d)) return d;
			}
			return double.NaN;
		}
	}
}
