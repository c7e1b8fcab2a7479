using System;
using System.ComponentModel;
using System.Globalization;


namespace BriteMex.Plugin.Vsm.Data.Configuration
{
    /// <summary>
    /// Converts a <see cref="SimulationTimes"/> object to or from another representation.
    /// </summary>
    public class SimulationTimesConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Returns whether this converter can convert the object to the specified type, using the specified context.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="destinationType">A Type that represents the type you want to convert to.</param>
        /// <returns>This method returns true if this object can be converted to another type; otherwise, false.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Both AttackTimes and ReleaseTimes are accepted as targets, so this one converter can
            // be attached to either of the SimulationTimes subtypes.
            if (destinationType == typeof(AttackTimes))
                return true;
            if (destinationType == typeof(ReleaseTimes))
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
            // A SimulationTimes row shows an empty string when collapsed; the attack and release
            // values appear only among the expanded child properties.
            if (destinationType == typeof(string) && (value is SimulationTimes))
            {
                return "";
            }
            // Other values and target types use the standard expandable conversion.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
