#region Using Directives

using System;
using System.ComponentModel;
using System.Globalization;

using BriteMex.Utility;

#endregion

namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
    /// <summary>
    /// The ExpandableConverter<T> template converter provides a mechanism for
    /// sorting properties of the common options, and then also provides a way
    /// to convert an object of itself to a string, which yields an empty string.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ExpandableConverter<T> : PropertySorter
    {

        /// <summary>
        /// Reports that conversion to T itself is supported; every other target type is left to
        /// PropertySorter.
        /// </summary>
        public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
        {
            if ( destinationType == typeof(T) )
            {
                return true; // yes, we can conver to MyClassName
            }

            // otherwise, use the base class implementation
            return base.CanConvertTo( context, destinationType );
        }

        public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType )
        {
            // Only a string request for an instance of T is intercepted, so the property grid
            // shows an empty text next to the expandable node.
            if ( destinationType == typeof(string) && value is T )
            {
                // The text is empty on purpose; the sub-properties carry the information.
                return @"";
            }

            // Covers null values and other types; these are left to the base converter.
            return base.ConvertTo( context, culture, value, destinationType );
        }
    }
}
