using System;
using System.ComponentModel;
using System.Globalization;


namespace BriteMex.Plugin.Vsm.Data.Configuration
{
    /// <summary>
    /// Converts a HisAdvancedMeasurement object to or from another representation.
    /// </summary>
    public class HisAdvancedMeasurementConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Returns whether this converter can convert the object to the specified type, using the specified context.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="destinationType">A Type that represents the type you want to convert to.</param>
        /// <returns>This method returns true if this object can be converted to another type; otherwise, false.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Reporting the object's own type as a conversion target keeps the property grid
            // treating the value as an expandable HisAdvancedMeasurement; every other target type
            // is left to ExpandableObjectConverter.
            if (destinationType == typeof(HisAdvancedMeasurement))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="culture">A CultureInfo object for the specified culture. The current culture is used if this is a null reference.</param>
        /// <param name="value">An Object that represents the value to convert.</param>
        /// <param name="destinationType">A Type that represents the type you want to convert to.</param>
        /// <returns>An Object that represents the converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The collapsed row of the property grid shows an empty string instead of the type
            // name, so only the expanded child properties carry any visible text.
            if (destinationType == typeof(string) && (value is HisAdvancedMeasurement))
            {
                return "";
            }
            // Values that are not a HisAdvancedMeasurement, and targets other than string, fall
            // through to the default conversion.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
