/*
 * Static helpers that read report element settings and return a default value when a setting is
 * absent.
 */
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Audiometry.BekesyPresentation
{
    public class Extensions
    {
        /// <summary>
        /// Returns default(T) when the string is missing or empty, and also when Enum.TryParse
        /// rejects the text.
        /// </summary>
        public static T ParseEnumSetting<T>(string settingKey, ReportElementSettingsVO settings)
            where T : struct
        {
            var settingValue = settings.GetStringSetting(settingKey);
            if (!string.IsNullOrEmpty(settingValue))
            {
                if (System.Enum.TryParse(settingValue, out T result))
                {
                    return result;
                }
            }

            return default(T);
        }

        /// <summary>
        /// A missing boolean setting counts as false.
        /// </summary>
        public static bool GetBoolSettingValue(string key, ReportElementSettingsVO settings)
        {
            var captionSetting = settings.GetBooleanSetting(key);
            return captionSetting.HasValue &&
                   captionSetting.Value;
        }

        /// <summary>
        /// A missing double setting yields 0, so it cannot be told apart from a stored 0.
        /// </summary>
        public static double GetDoubleSettingValue(string key, ReportElementSettingsVO settings)
        {
            var captionSetting = settings.GetDoubleSetting(key);
            if (captionSetting.HasValue)
            {
                return captionSetting.Value;
            }

            return 0;
        }
    }
}
