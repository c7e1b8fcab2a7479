/*
 * A property-grid converter for double properties limited to a fixed list of values. The grid gets
 * the list from GetStandardValues and shows each entry through ConvertTo as the number plus its
 * unit. ConvertFrom turns the chosen or typed text back into a double.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace BriteMex.Plugin.Immittance2.Configuration.Converters
{
    /// <summary>
    /// Offers a fixed list of double values in a property grid, each shown with its unit
    /// ("0.15 mmho"), and reads such text back. Subclasses give the unit and fill the list.
    /// </summary>
    public abstract class DoubleUnitTypeConverter : TypeConverter
    {
        protected readonly List<double> _myValidValues = new List<double>();

        protected DoubleUnitTypeConverter()
        {
            // This runs in the base constructor, before the subclass constructor body, so the
            // override may use subclass field initializers but not values set in that body.
            initializeValidValues();
        }

        /// <summary>
        /// The unit shown after the number.
        /// </summary>
        internal abstract string Unit { get; set; }

        /// <summary>
        /// Fills _myValidValues with the values the grid offers.
        /// </summary>
        internal abstract void initializeValidValues();

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Exclusive means the grid offers only the listed values, not free text.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(_myValidValues);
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
            if (destinationType == typeof(string) && value is double)
            {
                // The result depends on the culture: 0.15 gives "0.15 mmho" in an English culture
                // and "0,15 mmho" in German; a null or empty Unit gives the bare number.
                var number = ((double)value).ToString(culture ?? CultureInfo.CurrentCulture);
                return string.IsNullOrEmpty(Unit) ? number : number + " " + Unit;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);

            text = text.Trim();
            // The unit match ignores case and the space before the unit is trimmed, so " 0.15 MMHO
            // " becomes 0.15; text without the unit is parsed as it is, and text that cannot be
            // parsed throws FormatException from double.Parse.
            if (!string.IsNullOrEmpty(Unit) && text.EndsWith(Unit, StringComparison.OrdinalIgnoreCase))
                text = text.Substring(0, text.Length - Unit.Length).TrimEnd();
            return double.Parse(text, NumberStyles.Float, culture ?? CultureInfo.CurrentCulture);
        }
    }
}
