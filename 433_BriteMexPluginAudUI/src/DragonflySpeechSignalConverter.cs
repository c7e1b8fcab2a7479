/*
 * Formats a label for a one-way binding. A bound boolean picks one of two suffix strings, and the
 * result is the base string followed by that suffix in parentheses. All three strings are plain
 * properties set on the converter instance, and ConvertBack is not supported.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows;

namespace BriteMex.Plugin.Aud.UI
{
    class DragonflySpeechSignalConverter : IValueConverter
    {
        public string LocalizableString0
        {
            get { return _localizableString0; }
            set { _localizableString0 = value; }
        }

        public string LocalizableString1
        {
            get { return _localizableString1; }
            set { _localizableString1 = value; }
        }

        public string LocalizableString1Alternative
        {
            get { return _localizableString1Alternative; }
            set { _localizableString1Alternative = value; }
        }

        /// <summary>
        /// The value must be a boxed bool; null or another type makes the unboxing cast throw.
        /// Example: strings "Speech", "Live" and "Recorded" with value true give "Speech
        /// (Recorded)". String.Join treats a null string as empty.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The flag is stored in a field, so every call overwrites it and every binding sharing
            // this instance shares it.
            _useAlternativeString = (bool) value;

            return String.Join("", new string[] { LocalizableString0, 
                                                                          " (", 
                                                                          _useAlternativeString ? LocalizableString1Alternative : LocalizableString1, 
                                                                          ")" });
        }


        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }


        private string _localizableString0;
        private string _localizableString1;
        private bool _useAlternativeString;
        private string _localizableString1Alternative;
    }
}
