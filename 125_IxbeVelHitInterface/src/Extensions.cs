/*
 * Reads typed values from report element settings and falls back to defaults instead of throwing.
 */
using System;

using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Hit.Interface
{
	public static class Extensions
	{
		public static T ParseEnumSetting<T>(string settingKey, ReportElementSettingsVO settings) where T : struct
		{
			var enumSetting = settings.GetStringSetting(settingKey);
			T result;
			if (!string.IsNullOrEmpty(enumSetting) && Enum.TryParse(enumSetting, out result))
			{
				return result;
			}

			// Empty, missing or unparsable text gives default(T), which is Unknown for Battery.
			return new T();
		}

		public static bool GetBoolSettingValue(string key, ReportElementSettingsVO settings)
		{
			var objectValue = settings.GetBooleanSetting(key);
			// A null setting counts as false.
			return objectValue.HasValue && objectValue.Value;
		}
	}
}
