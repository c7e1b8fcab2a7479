/*
 * Turns a bound double into a Thickness that has that size on only the side chosen by
 * TheDirection, e.g. for a one-sided margin.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Data;

namespace IxbeVel.Immittance.UIElements.Converters {
	[ExcludeFromCodeCoverage]
	public class DoubleToThicknessConverter : IValueConverter {
		public Direction TheDirection { get; set; }

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			// Unboxing needs a boxed double; an int or null value throws here.
			var val = (double) value;
			switch (TheDirection) {
				// Example: Top with 5 gives Thickness(0, 5, 0, 0).
				case Direction.Top:		return new Thickness(0, val, 0, 0);
				case Direction.Bottom:	return new Thickness(0, 0, 0, val);
				case Direction.Left:	return new Thickness(val, 0, 0, 0);
				case Direction.Right:	return new Thickness(0, 0, val, 0);
				default:				throw new ArgumentOutOfRangeException("Unknown Direction: " + TheDirection);
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			throw new NotImplementedException();
		}
	}

}
