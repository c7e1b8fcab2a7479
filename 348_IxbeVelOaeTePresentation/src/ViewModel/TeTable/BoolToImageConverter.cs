/*
 * Turns a nullable acceptance flag into the relative path of an accepted or rejected image for
 * one-way WPF bindings; any other input gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IxbeVel.Oae.TePresentation.ViewModel.TeTable
{
    public class BoolToImageConverter : IValueConverter
    {
        private const string AcceptedImagePath = "Images\\accepted.png";
        private const string RejectedImagePath = "Images\\rejected.png";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as cast yields null both for a null value and for any non-bool type, so both
            // fall through to the final null return.
            var accepted = value as bool?;
            if (accepted == true)
            {
                return AcceptedImagePath;
            }
            if (accepted == false)
            {
                return RejectedImagePath;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
