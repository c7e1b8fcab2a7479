/*
 * Reads a report element's string setting and converts it to enum T. It returns default(T) when
 * the setting is null, empty, or not accepted by Enum.TryParse.
 */
using System;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Audiometry.DliPresentation
{
    internal class Extensions
    {
        public static T ParseEnumSetting<T>(string settingKey, ReportElementSettingsVO settings) where T : struct
        {
            var settingAsString = settings.GetStringSetting(settingKey);
            if (!string.IsNullOrEmpty(settingAsString) && Enum.TryParse<T>(settingAsString, out var enumValue))
            {
                return enumValue;
            }

            return default(T);
        }
    }
}
