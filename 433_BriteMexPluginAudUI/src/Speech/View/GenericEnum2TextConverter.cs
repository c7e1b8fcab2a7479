/*
 * Maps an enum value to display text for WPF bindings by using the value's integer as an index
 * into Texts. Non-enum values and indexes past the list's end yield DependencyProperty.UnsetValue,
 * and converting back is not supported.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Data;
#region Namespaces



#endregion

namespace BriteMex.Plugin.Aud.UI.Speech.View
{
	[SuppressMessage("Microsoft.Design", "CA1020:AvoidNamespacesWithFewTypes", Justification = "Use different files for classes, that's better")]
	public class GenericEnum2TextConverter : IValueConverter
	{
		private List<object> _texts = new List<object>();


		public List<object> Texts
		{
			get { return _texts; }
			set { _texts = value; }
		}


		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (!(value is Enum))
				return DependencyProperty.UnsetValue;


			// Unboxing to int requires the enum's underlying type to be int; a value of 2 picks
			// Texts[2], the third entry.
			var eV = (int) value;
			if (eV >= _texts.Count)
				return DependencyProperty.UnsetValue;


			return _texts [eV].ToString ();
		}


		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException ();
		}
	}
}
