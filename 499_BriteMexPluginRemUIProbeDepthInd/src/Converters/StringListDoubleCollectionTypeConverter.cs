/*
 * Type converter between comma-separated text and a WPF DoubleCollection, used in both directions.
 * Parsing and formatting both use the invariant culture, so the decimal mark is always '.' and
 * cannot clash with the comma separator. For example, "1.5,2" reads as {1.5, 2}, and that
 * collection writes back as "1.5,2". Other source and destination types fall through to the base
 * TypeConverter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Windows.Media;

namespace BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.Converters
{
    public class StringListDoubleCollectionTypeconverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Type.GetTypeCode returns TypeCode.String only for the string type.
            if (Type.GetTypeCode(sourceType) == TypeCode.String)
            {
                return true;
            }
            else
            {
                return base.CanConvertFrom(context, sourceType);
            }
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
                // The base helper builds the exception for input that cannot be converted, and it
                // is thrown here.
                throw GetConvertFromException(value);
            }

            if (value is string)
            {
                // An empty string gives an empty collection; double.Parse rejects any blank
                // between commas with a FormatException.
                var valuesStrings = ((string) value).Split(',');
                var doubleCollection = new DoubleCollection();
                if (((string) value).Length == 0)
                    return doubleCollection;
                foreach (var s in valuesStrings)
                    doubleCollection.Add(double.Parse(s, CultureInfo.InvariantCulture));
                return doubleCollection;
            }
            return base.ConvertFrom(context, culture, value);
        }


        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
            Type destinationType)
        {
            // A non-null value that is not a sequence of doubles is rejected before the
            // destination type is checked, so it never reaches the base conversion either.
            if ((value != null) && (!(value is IEnumerable<double>)))
            {
                throw new ArgumentException("Invalid Type", "value");
            }

            if (destinationType == typeof(string))
            {
                if (value == null)
                {
                    // Null writes as an empty string, which ConvertFrom reads back as an empty collection.
                    return String.Empty;
                }
                var doubleCollection = (IEnumerable<double>) value;
                var sb = new StringBuilder();
                var first = true;
                foreach (var d in doubleCollection)
                {
                    // A comma goes before every item except the first, so a single item writes
                    // with no separator.
                    if (!first)
                        sb.Append(",");
                    first = false;
                    sb.Append(d.ToString(CultureInfo.InvariantCulture));
                }

                return sb.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
