using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace BriteMex.Data.Common
{
	/// <summary>
	/// Shows enum members by their EnumDescription text; members without one show by name.
	/// </summary>
	public class LocalTypeConverter : EnumConverter
	{
		public LocalTypeConverter(Type type) : base(type) { }

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value != null && value.GetType() == EnumType)
			{
				// A value with several names shows the described one.
				foreach (FieldInfo field in EnumType.GetFields(BindingFlags.Public | BindingFlags.Static))
				{
					var attribute = (EnumDescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(EnumDescriptionAttribute));
					if (attribute != null && field.GetValue(null).Equals(value)) return attribute.Description;
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			var text = value as string;
			if (text != null)
			{
				foreach (FieldInfo field in EnumType.GetFields(BindingFlags.Public | BindingFlags.Static))
				{
					var attribute = (EnumDescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(EnumDescriptionAttribute));
					if (attribute != null && attribute.Description == text) return field.GetValue(null);
				}
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
}
