/*
 * Element settings extended for migration: whole nested settings sets can be written or read by
 * key, and single settings removed.
 */
namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Storage
{
    public interface IMigratableReportElementSettings : IReportElementSettings
    {
        void SetSettingsSet(string settingKey, ReportElementSettingsVO value);
        ReportElementSettingsVO GetSettingsSet(string settingKey);
        void RemoveSetting(string settingKey);
    }
}
