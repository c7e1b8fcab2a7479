/*
 * Checks whether a bound list contains the converter parameter, or every item of a list parameter,
 * and returns TrueValue or FalseValue.
 */
using System;
using System.Collections;
using System.Windows.Data;

namespace IxbeVel.Immittance.UIElements.Converters {

	public class IsInListConverter : IValueConverter {
		private object falseValue = false;
		private object trueValue = true;

		/// <summary> Value to return if input not in ILists </summary>
		public object FalseValue {
			get { return falseValue; }
			set { falseValue = value; }
		}

		/// <summary> Value to return if input in ILists </summary>
		public object TrueValue {
			get { return trueValue; }
			set { trueValue = value; }
		}

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {

			// A value that is not an IList, null included, gives FalseValue.
			var values = value as IList;
			if (values == null)
				return falseValue;

			var valuesPara = parameter as IList;
			if (valuesPara != null) {
				// All parameter items must be present: with value [1, 2, 3], parameter [1, 3]
				// gives TrueValue and [1, 4] gives FalseValue; an empty parameter list gives
				// TrueValue.
				foreach (var pv in valuesPara) {
					if (!values.Contains(pv)) return falseValue;
				}
				return trueValue;
			} else {
				if (!values.Contains(parameter)) return falseValue;
				return trueValue;
			}
			
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			throw new NotImplementedException();
		}
	}
}
