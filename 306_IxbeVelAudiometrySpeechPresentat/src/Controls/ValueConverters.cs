/*
 * Two converters that are also markup extensions, so XAML can use them inline. Each ProvideValue
 * lazily creates one static instance, shared by every use. IndexplusOneConverter shifts a
 * zero-based index to one-based and back. RowToIndexConverter turns a DataGridRow into its
 * one-based row number.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.Controls
{
    using System;
    using System.Globalization;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Markup;

    public class IndexplusOneConverter : MarkupExtension, IValueConverter
    {
        private static IndexplusOneConverter converter;

        /// <summary>
        /// Null maps to -1; any other value must be a boxed int or the unboxing cast throws.
        /// Example: 0 shows as 1.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return -1;
            }
            else
            {
                return (int)value + 1;
            }
        }

        /// <summary>
        /// Inverse of Convert: -1 goes back to null, and 3 goes back to 2.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((int)value == -1)
            {
                return null;
            }
            else
            {
                return (int)value - 1;
            }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (converter == null)
            {
                converter = new IndexplusOneConverter();
            }

            return converter;
        }
    }

    public class RowToIndexConverter : MarkupExtension, IValueConverter
    {
        private static RowToIndexConverter converter;

        /// <summary>
        /// Anything that is not a DataGridRow, including null, yields -1.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DataGridRow item)
            {
                return item.GetIndex() + 1;
            }
            else
            {
                return -1;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (converter == null)
            {
                converter = new RowToIndexConverter();
            }

            return converter;
        }
    }
}
