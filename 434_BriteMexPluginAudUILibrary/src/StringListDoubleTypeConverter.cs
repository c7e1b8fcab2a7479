/*
 * Converts between comma-separated text and Doublelist, a list of doubles tied to the converter by
 * its TypeConverter attribute. Type-descriptor-based conversion, such as XAML attribute parsing,
 * can then turn text like "250,500,1000" into a list. Reading accepts only strings, and writing
 * joins the values back with commas. Both directions use invariant culture, so the decimal point
 * never depends on the user's locale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace BriteMex.Plugin.Aud.UILibrary {

    /// <summary>
    /// The attribute makes TypeDescriptor.GetConverter return StringListDoubleTypeConverter for
    /// this type.
    /// </summary>
    [TypeConverter(typeof(StringListDoubleTypeConverter))]
    public class Doublelist : List<double> {
        public Doublelist() { }
        public Doublelist(IEnumerable<double> doubleCollection) : base(doubleCollection) { }
    }

	public class StringListDoubleTypeConverter : TypeConverter {
		public override Boolean CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
			// Compares the type code, so only System.String passes as the source type.
			if (Type.GetTypeCode(sourceType) == TypeCode.String) { return true; }
			return false;
		}

		public override Boolean CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
			// Only string and InstanceDescriptor targets report true.
			if ((destinationType != typeof(InstanceDescriptor)) && (destinationType != typeof(string))) { return false; }
			return true;
		}

		public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value) {
			if (value == null) { throw GetConvertFromException(value); }

			// Text is split on commas only, and each piece goes through Double.Parse with the
			// invariant culture. An empty piece, as in "1,,2", or text that is not a number throws
			// FormatException. Null input throws before the split.
			String[] split = ((String)value).Split(new char[] { ',' });
            Doublelist resultlist = new Doublelist();
			foreach(var x in split) {
			    resultlist.Add(Double.Parse(x, CultureInfo.InvariantCulture));
			}

            return resultlist;
		}

		/// <summary>
		/// Each value is written with invariant formatting, with commas and no spaces: 250 and 0.5
		/// give "250,0.5". The value must be an IEnumerable&lt;double&gt; for the cast.
		/// </summary>
		public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, System.Type destinationType) {
            IEnumerable<double> list = (IEnumerable<double>) value;
		    StringBuilder builder = new StringBuilder();
		    // The comma goes before every value but the first, so there is no leading or trailing
		    // comma.
		    bool first = true;
		    foreach (var x in list) {
                if (!first) {
                    builder.Append(",");
                }
                first = false;
		        builder.Append(x.ToString(CultureInfo.InvariantCulture));
		    }
            return builder.ToString();
		}
	}
}
