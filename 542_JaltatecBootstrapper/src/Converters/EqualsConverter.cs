/*
 * Maps a bound value to TrueValue when it equals the converter parameter, and to FalseValue
 * otherwise. When no parameter is given, EqualityObject is used for the comparison. ConvertBack
 * returns the compared object only when it is handed TrueValue. A derived class can choose the
 * false result per input by overriding GetFalseValue.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Jaltatec.Bootstrapper.Converters
{
    public class EqualsConverter :
        IValueConverter
    {
        private object _falseValue = false;
        public object FalseValue
        {
            get { return _falseValue; }
            set { _falseValue = value; }
        }

        private object _trueValue = true;
        public object TrueValue
        {
            get { return _trueValue; }
            set { _trueValue = value; }
        }

        private object _equalityObject;
        public object EqualityObject
        {
            get { return _equalityObject; }
            set { _equalityObject = value; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Determine which value to compare against
            object comparisonValue = parameter ?? _equalityObject;

            // Get proper return value
            object returnValue = GetFalseValue(value);

            // Example: with no parameter and EqualityObject set to "A", a bound "A" yields
            // TrueValue and a bound "B" yields FalseValue.
            if (EqualityWithNullCheck(value, comparisonValue))
            {
                returnValue = _trueValue;
            }

            return returnValue;
        }

        /// <summary>
        /// Two nulls count as equal, and a null against a non-null is unequal. This means Equals is
        /// only ever called on a non-null left side.
        /// </summary>
        private static bool EqualityWithNullCheck(object obj1, object obj2)
        {
            if (obj1 == null)
            {
                return obj2 == null;
            }
            if (obj2 == null)
            {
                return false;
            }

            return obj1.Equals(obj2);
        }

        /// <summary>
        /// The default ignores the input and always returns FalseValue.
        /// </summary>
        protected virtual object GetFalseValue(object input)
        {
            return _falseValue;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value other than TrueValue leaves the source untouched by returning UnsetValue.
            if (value.Equals(_trueValue))
            {
                return parameter ?? EqualityObject;
            }

            return System.Windows.DependencyProperty.UnsetValue;
        }

        private string _debugString;

        public string DebugString
        {
            get { return _debugString; }
            set { _debugString = value; }
        }

    }
}
