using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace BriteMex.Utility
{
    /// <summary>
    /// Shows a number with its unit in a property grid ("250 Hz") and reads such text back. Further
    /// units can be accepted with a factor: text in that unit is multiplied by the factor to give
    /// the value in the display unit. The value is returned as the property's own type (an int
    /// property gets the rounded number).
    /// </summary>
    public class UnitTypeConverter : TypeConverter
    {
        private readonly Dictionary<string, double> _factors = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);

        public UnitTypeConverter(string unit)
        {
            Unit = unit ?? string.Empty;
        }

        /// <summary>
        /// The unit shown after the number.
        /// </summary>
        public string Unit { get; private set; }

        /// <summary>
        /// Accepts <paramref name="unit"/> on input; its numbers are multiplied by <paramref name="factor"/>.
        /// </summary>
        public void Add(string unit, double factor)
        {
            if (unit == null)
                throw new ArgumentNullException("unit");
            _factors[unit.Trim()] = factor;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null && !(value is string))
            {
                var formattable = value as IFormattable;
                string number = formattable != null ? formattable.ToString(null, culture ?? CultureInfo.CurrentCulture) : value.ToString();
                return Unit.Length == 0 ? number : number + " " + Unit;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);

            culture = culture ?? CultureInfo.CurrentCulture;
            text = text.Trim();
            double factor = 1;
            string bestUnit = null;
            // The longest matching unit wins ("ms" before "s").
            foreach (var pair in _factors)
            {
                if (pair.Key.Length > 0 && text.EndsWith(pair.Key, StringComparison.OrdinalIgnoreCase)
                    && (bestUnit == null || pair.Key.Length > bestUnit.Length))
                {
                    bestUnit = pair.Key;
                    factor = pair.Value;
                }
            }
            if (bestUnit == null && Unit.Length > 0 && text.EndsWith(Unit, StringComparison.OrdinalIgnoreCase))
                bestUnit = Unit;
            if (bestUnit != null)
                text = text.Substring(0, text.Length - bestUnit.Length).Trim();

            double number;
            if (!double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, culture, out number))
                throw new FormatException(string.Format(CultureInfo.CurrentCulture, "'{0}' is not a number in {1}.", value, Unit));
            number *= factor;

            Type target = context != null && context.PropertyDescriptor != null ? context.PropertyDescriptor.PropertyType : typeof(double);
            target = Nullable.GetUnderlyingType(target) ?? target;
            if (target == typeof(double))
                return number;
            if (target == typeof(float) || target == typeof(decimal))
                return Convert.ChangeType(number, target, CultureInfo.InvariantCulture);
            if (target.IsPrimitive)
                return Convert.ChangeType(Math.Round(number, MidpointRounding.AwayFromZero), target, CultureInfo.InvariantCulture);
            return number;
        }
    }
}
