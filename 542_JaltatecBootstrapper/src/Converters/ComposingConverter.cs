/*
 * Chains WPF value converters. Convert passes the input through each converter in Converters in
 * order, and each output becomes the next converter's input. ConvertBack runs the converters in
 * reverse through their ConvertBack. Converters is the XAML content property, so child converter
 * elements are added to it in markup order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;
using System.ComponentModel;

namespace Jaltatec.Bootstrapper.Converters
{
    [ContentProperty("Converters")]
    public class ComposingConverter : IValueConverter
    {
        private readonly Collection<IValueConverter> _converters = new Collection<IValueConverter>();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Collection<IValueConverter> Converters
        {
            get
            {
                return _converters;
            }
        }

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // result[i] is the input to converter i; with two converters the list ends as [value,
            // c0(value), c1(c0(value))].
            var result = new List<object>{value};
            
            for (var i = 0; i < _converters.Count; i++)
            {
                var nextResult = _converters[i].Convert(result.ElementAt(i), targetType, parameter, culture);
                result.Add(nextResult);
            }
            
            // With an empty Converters collection this returns the original value unchanged.
            return result.ElementAt(_converters.Count);
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Going from last to first undoes the final conversion before the earlier ones.
            for (var i = _converters.Count - 1; i >= 0; i--)
            {
                value = _converters[i].ConvertBack(value, targetType, parameter, culture);
            }
            
            return value;
        }
        public string DebugString { get; set; }
    }
}
