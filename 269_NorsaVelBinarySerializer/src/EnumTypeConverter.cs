/*
 * Turns enum values into display texts taken from a ResourceManager, and texts back into values.
 * The first conversion calls EnsureResources, which builds two parallel lists once per converter.
 * One list holds the shown values and the other holds their texts at the same indices; aliases,
 * hidden values and values marked not browsable are left out, then the entries at SwapIndex1 and
 * SwapIndex2 are exchanged. Each later conversion finds a value or text in one list and returns
 * the entry at that index from the other.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Collections;

namespace NorsaVel.BinarySerializer
{
	public abstract class EnumTypeConverter : TypeConverter
	{
		/// <summary>
		/// Positions of two entries exchanged after the lists are built. Both default to 0, which
		/// leaves the order as it is, and they take effect only if set before the first conversion.
		/// </summary>
		public int SwapIndex1;
		public int SwapIndex2;
		/// <summary>
		/// Holds one converter per enum type, created from the type named by that enum's
		/// TypeConverterAttribute, so that class needs a public parameterless constructor.
		/// </summary>
		static readonly Dictionary<Type, EnumTypeConverter> TypeConverters = new Dictionary<Type, EnumTypeConverter>();

		public static string ConvertToString<T>(T value)
		{
			var type = typeof(T);
			if (!TypeConverters.ContainsKey(type))
			{
				var TypeConverterAttributes =
					type.GetCustomAttributes(typeof(TypeConverterAttribute), true);
				// Enums without the attribute are not cached and fall back to ToString on every
				// call.
				if (TypeConverterAttributes.Length <= 0)
				{
					return value.ToString();
				}
				TypeConverters.Add(type,
					(EnumTypeConverter)Activator.CreateInstance(Type.GetType(((TypeConverterAttribute)TypeConverterAttributes[0]).ConverterTypeName)));
			}

			return TypeConverters[type].ConvertToString(type, value);
		}

		/// <summary>
		/// Once built, entry n of _resStrings is the text of entry n of _values. _naResourceString
		/// is returned when no value is shown.
		/// </summary>
		StringCollection _resStrings;
		string _naResourceString;
		ArrayList _values;
		readonly Type _resourceType;
		ArrayList _hiddenValues;

		protected EnumTypeConverter(Type resourceType)
		{
			_resourceType = resourceType;
		}

		/// <summary>
		/// A value is left out of the lists only if it is hidden before the first conversion. Later
		/// calls still make IsHidden true but leave the lists as built.
		/// </summary>
		public void Hide(object value)
		{
			if (_hiddenValues == null)
				_hiddenValues = new ArrayList();
			_hiddenValues.Add(value);
		}

		public bool IsHidden(object value)
		{
			return _hiddenValues != null && _hiddenValues.Contains(value);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) && context != null || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value.GetType() == typeof(string) && context != null)
			{
				EnsureResources(context.PropertyDescriptor.PropertyType);
				// A text not in the list gives index -1, and indexing _values with it throws
				// ArgumentOutOfRangeException.
				var index = _resStrings.IndexOf((string)value);
				return _values[index];
			}

			return base.ConvertFrom(context, culture, value);
		}

		public object ConvertFromString(Type type, string value)
		{
			EnsureResources(type);

			if (_resStrings.Count == 0)
				return null;

			var index = _resStrings.IndexOf(value);
			return _values[index];
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if ((destinationType == typeof(string)) && (value != null))
			{
				var type = value.GetType();
				EnsureResources(type);
				if (_values.Count == 0)
					return _naResourceString;
				var index = _values.IndexOf(value);
				if (index < 0)
					return value.ToString();
				return _resStrings[index];
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public string ConvertToString(Type sourceType, object value)
		{
			EnsureResources(sourceType);
			var index = _values.IndexOf(value);
			if (_values.Count == 0)
				return _naResourceString;
			if (index >= 0)
				return _resStrings[index];
			if (IsHidden(value))
				return value.ToString();
			return value.ToString();
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			EnsureResources(context.PropertyDescriptor.PropertyType);
			return new StandardValuesCollection(_values);
		}

		public static T GetEnum<T>(string name)
		{
			return (T)Enum.Parse(typeof(T), name, true);
		}

		void EnsureResources(Type enumType)
		{
			if (_resStrings != null) return;

			// Resources are looked up under _resourceType when it is given, otherwise under the
			// enum type itself. Missing keys get the "Not translated: " texts.
			var resMan = _resourceType != null ? new ResourceManager(_resourceType) : new ResourceManager(enumType);
			_naResourceString = resMan.GetString("N/A");
			if (_naResourceString == null)
				_naResourceString = "Not translated: N/A";

			var enumValues = Enum.GetValues(enumType);
			var enumNames = Enum.GetNames(enumType);
			// _values starts with every value, aliases included. Entries are removed as j passes
			// them, so i is the index in _values of the value at j. Example: for {A=0, B=0, C=1},
			// j=0 keeps A and i becomes 1; j=1 removes the alias at 1; j=2 keeps C, now at 1, and
			// i becomes 2.
			_values = new ArrayList(enumValues);

			_resStrings = new StringCollection();
			int i = 0;
			for (var j = 0; j < enumValues.Length; j++)
			{
				var Browsable = BrowsableAttribute.Default.Browsable;

				var enumValue = enumValues.GetValue(j);
				var enumName = enumValue.ToString();

				// A second name of a value already listed (an alias) is not listed again.
				if (Array.IndexOf(enumValues, enumValue) < j)
				{
					_values.RemoveAt(i);
					continue;
				}
				// Of a value's names (GetNames is in step with GetValues), the text is keyed by the first the resources hold.
				for (var k = j; k < enumValues.Length && enumValues.GetValue(k).Equals(enumValue); k++)
					if (resMan.GetString(enumNames[k]) != null)
					{
						enumName = enumNames[k];
						break;
					}

				if (_hiddenValues != null && _hiddenValues.Contains(enumValue))
				{
					Browsable = false;
				}
				else
				{
					// The Browsable attribute is read from the field of the name chosen above, not
					// from the value's other names.
					var members = enumType.GetField(enumName);
					var attributes = members.GetCustomAttributes(typeof(BrowsableAttribute), false);
					if (attributes.Length != 0)
					{
						Browsable = ((BrowsableAttribute)attributes[0]).Browsable;
					}
				}

				if (Browsable)
				{
					i++;
					var text = resMan.GetString(enumName);
					if (text == null)
						text = "Not translated: " + enumName;
					_resStrings.Add(text);
				}
				else
				{
					Hide(enumValue);
					// Removing at i without advancing it leaves i on the next value.
					_values.RemoveAt(i);
				}
			}


			// Both lists are swapped the same way, so texts stay paired with their values.
			StringCollectionUtil.Swap(_resStrings, SwapIndex1, SwapIndex2);
			StringCollectionUtil.Swap(_values, SwapIndex1, SwapIndex2);
		}
	}

}
