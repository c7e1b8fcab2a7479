/*
 * WPF type converter between comma-separated text and a DoubleCollection. It always uses invariant
 * culture, so the decimal separator is a period whatever culture is passed. ConvertFrom splits on
 * commas and keeps only the items that parse, and ConvertTo joins any sequence of doubles back
 * with commas.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Windows.Media;

namespace NorsaVel.GraphLibrary.GraphALaCarte.Converters
{
    public class StringListDoubleCollectionTypeconverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (Type.GetTypeCode(sourceType) == TypeCode.String)
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value == null)
            {
                // Null has no string form, so the TypeConverter helper exception is thrown instead
                // of returning an empty collection.
                throw GetConvertFromException(value);
            }

            var valueString = value as string;

            if (valueString == null)
            {
                return base.ConvertFrom(context, culture, value);
            }

            // Items that fail to parse are dropped silently: "1.5, 2,abc" gives 1.5 and 2, since
            // surrounding whitespace is accepted, and an empty string gives an empty collection.
            var items = valueString.Split(new[] { ',' });
            var result = new DoubleCollection();
            foreach (var item in items)
            {
                double temp;
                if (double.TryParse(item, NumberStyles.Any, CultureInfo.InvariantCulture, out temp))
                {
                    result.Add(double.Parse(item, CultureInfo.InvariantCulture));
                }
            }
            return result;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The type check runs before the destination check, so an unsuitable value throws even
            // when the target is not string.
            if (value != null && !(value is IEnumerable<double>))
            {
                throw new ArgumentException("Invalid Type", "value");
            }

            if (destinationType == typeof(string))
            {
                if (value == null)
                {
                    // Null becomes empty text rather than an error.
                    return string.Empty;
                }

                var values = (IEnumerable<double>)value;
                var builder = new StringBuilder();
                var isFirst = true;
                foreach (double doubleValue in values)
                {
                    if (!isFirst)
                    {
                        builder.Append(",");
                    }
                    isFirst = false;
                    // Invariant formatting keeps the output readable by ConvertFrom; for example,
                    // 1.5 and 2 give "1.5,2".
                    builder.Append(doubleValue.ToString(CultureInfo.InvariantCulture));
                }
                return builder.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
