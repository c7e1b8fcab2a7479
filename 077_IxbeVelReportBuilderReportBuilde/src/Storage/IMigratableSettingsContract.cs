/*
 * Code Contracts contract class for IMigratableReportElementSettings, which extends
 * IReportElementSettings with nested settings sets and key removal. Unlike
 * ReportElementSettingsVO, whose setters return a new instance, every setter here returns void, so
 * any change is made on the receiving object. The getters return plain bool, int and double, and
 * each body is an empty default.
 */
using System.Diagnostics.Contracts;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Storage
{
    [ContractClassFor(typeof(IMigratableReportElementSettings))]
    internal abstract class IMigratableSettingsContract : IMigratableReportElementSettings
    {
        /// <summary>
        /// Takes and returns whole ReportElementSettingsVO instances for nested sets, mirroring the
        /// VO's own SetSettingsSet and GetSettingsSet.
        /// </summary>
        void IMigratableReportElementSettings.SetSettingsSet(string settingKey, ReportElementSettingsVO value)
        {
        }

        ReportElementSettingsVO IMigratableReportElementSettings.GetSettingsSet(string settingKey)
        {
            return default(ReportElementSettingsVO);
        }

        /// <summary>
        /// Neither ReportElementSettingsVO nor IReportElementSettings offers removal; this
        /// interface adds it.
        /// </summary>
        void IMigratableReportElementSettings.RemoveSetting(string settingKey)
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

        void IReportElementSettings.SetIntSetting(string settingKey, int value)
        {
        }

        int IReportElementSettings.GetIntSetting(string settingKey)
        {
            return default(int);
        }

        void IReportElementSettings.SetDoubleSetting(string settingKey, double value)
        {
        }

        double IReportElementSettings.GetDoubleSetting(string settingKey)
        {
            return default(double);
        }

        void IReportElementSettings.SetByteArraySetting(string settingKey, byte[] value)
        {
        }

        byte[] IReportElementSettings.GetByteArraySetting(string settingKey)
        {
            return default(byte[]);
        }

        void IReportElementSettings.SetStringSetting(string settingKey, string value)
        {
        }

        string IReportElementSettings.GetStringSetting(string settingKey)
        {
            return default(string);
        }

        /// <summary>
        /// Generic method implemented explicitly; T has no constraint, as in
        /// IReportElementSettings.
        /// </summary>
        void IReportElementSettings.SetComplexXmlSetting<T>(string settingKey, T value)
        {
        }

        T IReportElementSettings.GetComplexXmlSetting<T>(string settingKey)
        {
            return default(T);
        }

        void IReportElementSettings.SetTranslatableSetting(string settingKey, string value)
        {
        }

        string IReportElementSettings.GetTranslatableSetting(string settingKey)
        {
            return default(string);
        }
    }
}
