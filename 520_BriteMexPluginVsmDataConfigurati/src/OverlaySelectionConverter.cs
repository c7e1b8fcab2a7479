/*
 * Expandable converter for OverlaySelection values: when shown as a string, the object appears as
 * one localized caption from "strOverlaySelection".
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Globalization;

using BriteMex.Plugin.Shared.Vsm.Data.Configuration;

namespace BriteMex.Plugin.Vsm.Data.Configuration {
	public class OverlaySelectionConverter: ExpandableObjectConverter {

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
			if (destinationType == typeof(OverlaySelection)) {
				return true;
			} else {
				return base.CanConvertTo(context, destinationType);
			}
		}

		/// <summary>
		/// Every OverlaySelection, whatever its contents, becomes the same caption; other
		/// conversions fall to ExpandableObjectConverter.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			if ((destinationType == typeof(string)) && (value is OverlaySelection)) {
				return BriteMex.OdsResourceManager.Instance.GetString("strOverlaySelection");
			} else {
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
	}
}
