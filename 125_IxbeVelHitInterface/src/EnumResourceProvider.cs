/*
 * Maps each value of an enum type to a localized string from a resource type. The whole table is
 * built on the first GetString, and fallback text takes the place of any missing or failing
 * lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;

namespace IxbeVel.Hit.Interface 
{
	public class EnumResourceProvider<T> 
	{
		private Type _resourceType;
		private Dictionary<T, string> _resourceStrings;

		private const string PREFIX = "Enum";

		public EnumResourceProvider(Type resourceType) 
		{
			_resourceType = resourceType;
		}

		public string GetString(T value) 
		{
			EnsureResources();
			return _resourceStrings[value];
		}

		private void EnsureResources() 
		{
			// A value outside the enum's defined members is never added, so GetString throws
			// KeyNotFoundException for it.
			if(_resourceStrings == null) 
			{
				var enumType = typeof(T);
				var resourceManager = new ResourceManager(_resourceType);
				var values = Enum.GetValues(enumType).Cast<T>();
				_resourceStrings = new Dictionary<T, string>();
				var typeName = enumType.Name;

				foreach(var enumValue in values) 
				{
					try 
					{
						// The key is PREFIX plus the type name plus the member name, so
						// Battery.NiMH looks up EnumBatteryNiMH.
						var value = resourceManager.GetString(PREFIX + typeName + enumValue.ToString());
						if(string.IsNullOrEmpty(value)) 
						{
							value = "Not translated " + typeName + "." + enumValue.ToString();
						}

						_resourceStrings.Add(enumValue, value);
					} 
					catch 
					{
						// An exception from the lookup, such as a missing resource set, stores
						// placeholder text instead of failing.
						_resourceStrings.Add(enumValue, "No resource available " + typeName + "." + enumValue.ToString());
					}
				}
			}
		}
	}
}
