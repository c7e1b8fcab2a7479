/*
 * Binds radio buttons to one value: a button is checked when the value equals its
 * ConverterParameter, and checking writes that parameter back, while unchecking changes nothing.
 */
using System;
using System.Windows.Data;

namespace BriteMex.Plugin.Aud.UI
{
	public class RadioButtonCheckedConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return value.Equals(parameter);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return value.Equals(true) ? parameter : Binding.DoNothing;
		}
	}
}
