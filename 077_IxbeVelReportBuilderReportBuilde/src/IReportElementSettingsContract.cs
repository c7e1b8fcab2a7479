/*
 * Code Contracts contract class for IReportElementSettings. That settings interface has setters
 * returning void, in contrast to ReportElementSettingsVO, whose setters return new instances. Its
 * getters return plain bool, int and double rather than the VO's nullable types, and every body
 * here is an empty default.
 */
using System.Diagnostics.Contracts;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface
{
    [ContractClassFor(typeof(IReportElementSettings))]
    internal abstract class IReportElementSettingsContract : IReportElementSettings
    {
        /// <summary>
        /// The setter parameters are named defaultValue for int, double, byte array, string and
        /// complex XML settings, but value for translatable, boolean and color settings.
        /// </summary>
        void IReportElementSettings.SetIntSetting(string settingKey, int defaultValue)
        {
        }

        void IReportElementSettings.SetDoubleSetting(string settingKey, double defaultValue)
        {
        }

        void IReportElementSettings.SetByteArraySetting(string settingKey, byte[] defaultValue)
        {
        }

        void IReportElementSettings.SetStringSetting(string settingKey, string defaultValue)
        {
        }

        /// <summary>
        /// Generic with no constraint on T, like ReportElementSettingsVO's method of the same name.
        /// </summary>
        void IReportElementSettings.SetComplexXmlSetting<T>(string settingKey, T defaultValue)
        {
        }

        void IReportElementSettings.SetTranslatableSetting(string settingKey, string value)
        {
        }

        void IReportElementSettings.SetBooleanSetting(string settingKey, bool value)
        {
        }

        bool IReportElementSettings.GetBooleanSetting(string settingKey)
        {
            return default(bool);
        }

        void IReportElementSettings.SetColorSetting(string settingKey, string value)
        {
        }

        string IReportElementSettings.GetColorSetting(string settingKey)
        {
            return default(string);
        }

        string IReportElementSettings.GetStringSetting(string settingKey)
        {
            return default(string);
        }

        string IReportElementSettings.GetTranslatableSetting(string settingKey)
        {
            return default(string);
        }

        byte[] IReportElementSettings.GetByteArraySetting(string settingKey)
        {
            return default(byte[]);
        }

        int IReportElementSettings.GetIntSetting(string settingKey)
        {
            return default(int);
        }

        double IReportElementSettings.GetDoubleSetting(string settingKey)
        {
            return default(double);
        }

        T IReportElementSettings.GetComplexXmlSetting<T>(string settingKey)
        {
            return default(T);
        }
    }
}
