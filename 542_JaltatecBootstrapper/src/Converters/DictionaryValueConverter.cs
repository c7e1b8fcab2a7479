/*
 * Maps bound values through a lookup table declared in XAML, with Values as the content property.
 * Convert coerces the input to the key type, using KeyType or the type of the first key, and then
 * looks it up. ConvertBack finds a key whose value equals the input. Unmatched values return
 * DependencyProperty.UnsetValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows;

namespace Jaltatec.Bootstrapper.Converters
{
    [ContentProperty("Values")]
    public class DictionaryValueConverter : IValueConverter
    {
        public DictionaryValueConverter()
        {
            Values = new Dictionary<object, object>();
        }

        public object DefaultValue { get; set; }
        public Type KeyType { get; set; }
        public Dictionary<object, object> Values { get; set; }

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null input returns DefaultValue if one is set and otherwise UnsetValue, so null
            // never reaches the lookup.
            if (value == null)
                return DefaultValue ?? DependencyProperty.UnsetValue;

            // The key type is inferred once and cached. An empty Values makes First() throw here.
            if (KeyType == null)
                KeyType = Values.Keys.First().GetType();

            object key = null;

            // Enum keys accept an underlying integer, so 1 becomes the member whose value is 1.
            // String keys accept any value through ToString.
            if (KeyType.IsEnum)
                key = Enum.ToObject(KeyType, value);
            else if (KeyType == typeof(string))
                key = value.ToString();

            // The coerced key is tried first, then the raw value.
            if (key != null && Values.ContainsKey(key))
                return Values[key];
            else if (Values.ContainsKey(value))
                return Values[value];

            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Matches by value equality, so equal values held in separate boxes also match.
            // The first matching entry wins when several keys share a value.
            var result = Values.FirstOrDefault(kvp => Equals(kvp.Value, value));

            // This recheck is needed because FirstOrDefault returns a default pair, with null Key
            // and Value, when nothing matches.
            if (Equals(result.Value, value))
                return result.Key;
            else
                return DependencyProperty.UnsetValue;
        }
        
        public string DebugString { get; set; }

        public static bool True = true;
        public static bool False = false;
    }
}
