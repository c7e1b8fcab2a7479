/*
 * Holds binding converters. ArithmeticConverter runs a double through a configured chain of
 * operations. EqualsConverter maps equality with a reference value to configurable true and false
 * outputs and maps back the other way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace NorsaVel.GraphLibrary.WpfHelpers
{
    public class ValueConverters
    {
    }

    public class ArithmeticConverter : IValueConverter
    {
        public double[] Operands { get; set; }

        public Operation[] Operations { get; set; }

        /// <summary>
        /// Applies the operations strictly left to right, with no operator precedence. Example:
        /// Operands {2, 3}, Operations {Addition, Multiplication} and value 4 give (4 + 2) * 3 =
        /// 18. The value must be a boxed double, and Operations needs at least as many entries as
        /// Operands. Division by zero follows double rules and gives infinity or NaN.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = (double)value;

            for (var i = 0; i < Operands.Length; i++)
            {
                result = PerformOperation(Operations[i], result, Operands[i]);
            }

            return result;
        }

        private static double PerformOperation(Operation op, double left, double right)
        {
            switch (op)
            {
                case Operation.Addition:
                    return left + right;
                case Operation.Subtraction:
                    return left - right;
                case Operation.Multiplication:
                    return left * right;
                case Operation.Division:
                    return left / right;
                default:
                    throw new NotImplementedException();
            }
        }


        /// <summary>
        /// With no reverse conversion, this converter suits one-way bindings only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public enum Operation
        {
            Addition,
            Subtraction,
            Multiplication,
            Division
        }
    }

    public class EqualsConverter : IValueConverter
    {
        private object _falseValue = false;
        private object _trueValue = true;

        public object FalseValue
        {
            get { return _falseValue; }
            set { _falseValue = value; }
        }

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

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The parameter takes precedence.
            var valueToCompare = parameter ?? EqualityObject;

            // The static object.Equals treats two nulls as equal and otherwise uses the value's
            // own Equals.
            if (Equals(value, valueToCompare))
            {
                // If the parameter was null, we're comparing to the EqualityObject, else the parameter.
                return _trueValue;
            }
            else
            {
                return _falseValue;
            }
        }

        /// <summary>
        /// Only a value equal to TrueValue maps back, to the converter parameter or EqualityObject.
        /// Anything else gives UnsetValue, so no concrete value is produced for the source.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (Equals(value, _trueValue))
            {
                return parameter ?? EqualityObject;
            }
            else
            {
                return DependencyProperty.UnsetValue;
            }
        }
    }
}
