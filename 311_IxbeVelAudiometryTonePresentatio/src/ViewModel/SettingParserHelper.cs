using System;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;


namespace IxbeVel.Audiometry.TonePresentation.ViewModel
{
    /// <summary>
    /// The <see cref="SettingParserHelper"/> class provides helper methods for parsing report settings.
    /// </summary>
    internal class SettingParserHelper
    {
        /// <summary>
        /// Parses enum setting with name of setting <paramref name="settingKey"/>.
        /// </summary>
        /// <typeparam name="T">The type of the setting</typeparam>
        public static T ParseEnumSetting<T>(ReportElementSettingsVO settings, string settingKey) where T : struct
        {
            // For an enum default(T) is the zero value, which may not be a named member.
            return ParseEnumSetting<T>(settings, settingKey, default(T));
        }

        /// <summary>
        /// Parses enum setting with name of setting <paramref name="settingKey"/> and default value <paramref name="defaultValue"/>.
        /// </summary>
        public static T ParseEnumSetting<T>(ReportElementSettingsVO settings, string settingKey, T defaultValue) where T : struct
        {
            // A missing key yields the default rather than reaching the settings lookup.
            if (String.IsNullOrEmpty(settingKey))
            {
                return defaultValue;
            }

            // Enum.TryParse also accepts numeric strings, so "2" parses even if no member has that
            // value.
            var enumString = settings.GetStringSetting(settingKey);

            T outEnum;
            // An empty or unparsable stored value falls back to the default instead of throwing.
            if (!String.IsNullOrEmpty(enumString) && Enum.TryParse(enumString, out outEnum))
            {
                return outEnum;
            }

            return defaultValue;
        }

        /// <summary>
        /// Parses double setting with name of setting <paramref name="settingKey"/>.
        /// </summary>
        public static double ParseDoubleSetting(ReportElementSettingsVO settings, string settingKey)
        {
            // Without an explicit default, a missing or null setting reads as 0.
            return ParseDoubleSetting(settings, settingKey, 0);
        }

        /// <summary>
        /// Parses double setting with name of setting <paramref name="settingKey"/> and default value <paramref name="defaultValue"/>.
        /// </summary>
        public static double ParseDoubleSetting(ReportElementSettingsVO settings, string settingKey, double defaultValue)
        {
            if (String.IsNullOrEmpty(settingKey))
            {
                return defaultValue;
            }

            // Null means the setting is absent or not numeric; any non-null value, including 0, is
            // returned as stored.
            double? outDouble = settings.GetDoubleSetting(settingKey);
            if (outDouble != null)
            {
                return outDouble.Value;
            }

            return defaultValue;
        }
    }
}
