using System;
using System.Diagnostics;
using System.Windows.Data;
using System.Windows;
using Jaltatec.Bootstrapper.Mainview;

namespace Jaltatec.Bootstrapper.Converters
{


    public class InstallationStatusConverter : IValueConverter
    {

        // Gets or sets the value that shall be translated to Visible

        public PackageVM.InstallationStatusEnum? ParameterValue { get; set; }

        /// <summary>
        /// Converts the given installation status to Visible when it matches
        /// the expected status, otherwise to Collapsed
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {

                var statusEnum = (PackageVM.InstallationStatusEnum)value;
                // ParameterValue takes precedence over ConverterParameter when set. Otherwise the
                // parameter must be the enum value itself, since a plain XAML string fails this
                // cast.
                var paramValue = (ParameterValue != null) ? ParameterValue.GetValueOrDefault() : (PackageVM.InstallationStatusEnum)parameter;

                return (statusEnum == paramValue) ? Visibility.Visible : Visibility.Collapsed;

            }
            catch (Exception ex)
            {
                // Any failed cast, including a null value, gives Collapsed instead of breaking the
                // binding.
                Trace.WriteLine(string.Format("ZALRORIO. Exception in InstallationStatusConverter: {0}", ex));
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }

    }

}
