using System;
using System.Windows;
using System.Windows.Data;

namespace IxbeVel.Immittance.UIElements.Converters {
	public class EqualsConverter : IValueConverter {
		#region Properties

		/// <summary>
		/// Value to return if input not equal to parameter
		/// </summary>
		private object _falseValue = false;
		public object FalseValue { get { return _falseValue; } set { _falseValue = value; } }

		/// <summary>
		/// Value to return if input equal to parameter
		/// </summary>
		private object _trueValue = true;
		public object TrueValue { get { return _trueValue; } set { _trueValue = value; } }

		/// <summary>
		/// If parameter isn't supplied, this allows you to compare the first input with a fixed value
		/// </summary>
		private object _equalityObject;
		public object EqualityObject { get { return _equalityObject; } set { _equalityObject = value; } }

		#endregion

		#region IValueConverters

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			// A null input yields UnsetValue rather than FalseValue, so the target shows its
			// default.
			if (value == null) return DependencyProperty.UnsetValue;

			// The parameter takes precedence, and EqualityObject is used only when no parameter is
			// given.
			var toCompareWith = parameter ?? _equalityObject; //This is to allow a fixed value. E.g. {Binding Speed, Converter={StaticResource EqualsConverter},ConverterParameter=3}
			// This uses the input's own Equals, so a boxed int and a string holding the same
			// digits do not match.
			return !value.Equals(toCompareWith) ? _falseValue : _trueValue;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			// Only a value equal to TrueValue writes back. Anything else gives UnsetValue, which
			// leaves the source unchanged.
			return value.Equals(_trueValue) ? parameter ?? EqualityObject : DependencyProperty.UnsetValue; //This is to allow a fixed value. E.g. {Binding IsGoing, Converter={StaticResource EqualsConverter},ConverterParameter=Forward}
		}

		#endregion
	}
}
