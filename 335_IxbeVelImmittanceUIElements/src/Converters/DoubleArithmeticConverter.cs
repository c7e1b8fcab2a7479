/*
 * Value converter that applies one arithmetic operation to a bound double, using RightOperand as
 * the second operand; it only converts one way.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace IxbeVel.Immittance.UIElements.Converters {
	public class DoubleArithmeticConverter : IValueConverter {
		public enum Operations { Addition, Subtraction, Multiplication, Division }
		public double? RightOperand { get; set; }
		public Operations? Operation { get; set; }

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			var inputVal = value as double?;
			// A double parameter overwrites RightOperand and stays for later calls; a string
			// parameter is ignored, not parsed.
			if (parameter is double) RightOperand = (double)parameter;

			if (!inputVal.HasValue || !RightOperand.HasValue || !Operation.HasValue) return DependencyProperty.UnsetValue;

			// Example: input 10, Subtraction, operand 3 returns 7; dividing by 0 yields infinity
			// or NaN, not an exception.
			switch (Operation.Value) {
				case Operations.Addition:       return inputVal + RightOperand;
				case Operations.Subtraction:    return inputVal - RightOperand;
				case Operations.Multiplication: return inputVal * RightOperand;
				case Operations.Division:       return inputVal / RightOperand;
				default:						return DependencyProperty.UnsetValue;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			return DependencyProperty.UnsetValue;
		}
	}
}
