/*
 * Turns a named string setting into an enum value, and falls back to the type's default when the
 * setting is empty or does not parse.
 */
using System;

using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Audiometry.SiSiPresentation
{
    class Extensions
    {
        /// <summary>
        /// Enum.TryParse also accepts numeric strings, including values that name no defined
        /// member. Passing a struct that is not an enum makes it throw ArgumentException.
        /// </summary>
        public static T ParseEnumSetting<T>(string settingKey, ReportElementSettingsVO settings)
            where T : struct
        {
            var groupString = settings.GetStringSetting(settingKey);
            T result;
            if (!String.IsNullOrEmpty(groupString) && Enum.TryParse(groupString, out result))
            {
                return result;
            }

            return default(T);
        }
    }
}
