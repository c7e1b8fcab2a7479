using System;
using System.Collections;
using System.Windows.Data;

namespace IxbeVel.Immittance.UIElements.Converters {
	public class ContainsConverter : IValueConverter {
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
			// This is the reverse of IsInListConverter. Here the bound value is looked up inside
			// the parameter list.
			var valuesPara = parameter as IList;
			// A parameter that is not an IList always gives FalseValue.
			if (valuesPara == null)
				return falseValue;
			if (!valuesPara.Contains(value)) return falseValue;
			return trueValue;

		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
			throw new NotImplementedException();
		}
	}
}
