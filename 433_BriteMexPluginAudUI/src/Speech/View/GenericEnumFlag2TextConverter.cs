/*
 * Turns a flags enum value into space-separated text for WPF bindings. Every Texts entry whose key
 * shares at least one bit with the value contributes its text, in the dictionary's enumeration
 * order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Data;
#region Namespaces

#endregion

namespace BriteMex.Plugin.Aud.UI.Speech.View
{
	[SuppressMessage("Microsoft.Design", "CA1020:AvoidNamespacesWithFewTypes", Justification = "Use different files for classes, that's better")]
	public class GenericEnumFlag2TextConverter : IValueConverter
	{
		private Dictionary<int, object> texts = new Dictionary<int, object>();


		public Dictionary<int, Object> Texts
		{
			get { return texts; }
			set { texts = value; }
		}


		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var p = "";
			if (!(value is Enum))
				return DependencyProperty.UnsetValue;


			var eV = (int) value;
			// Example: with keys 1, 2 and 4 and value 5, the texts for keys 1 and 4 are joined by
			// one space; if nothing matches, the result is an empty string.
			foreach (var kvp in texts)
				if ((kvp.Key & eV) != 0)
					p += (p.Length == 0 ? "" : " ") + kvp.Value;

			return p;
		}


		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException ();
		}
	}
}
