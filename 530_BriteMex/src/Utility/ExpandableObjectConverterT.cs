using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace BriteMex.Utility
{
    /// <summary>
    /// Shows an options group (<typeparamref name="TOption"/>, whose changes are notified with ids
    /// of <typeparamref name="TNotification"/>) as an expandable, sorted entry of a property grid,
    /// titled by its TitleString property when it has one, otherwise by its type name.
    /// </summary>
    public class ExpandableObjectConverter<TOption, TNotification> : PropertySorter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(TOption) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is TOption)
            {
                PropertyInfo title = value.GetType().GetProperty("TitleString", BindingFlags.Public | BindingFlags.Instance);
                if (title != null && title.PropertyType == typeof(string) && title.GetIndexParameters().Length == 0)
                    return (string)title.GetValue(value, null);
                return value.GetType().Name;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
