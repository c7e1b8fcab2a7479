/*
 * Abstract ISettingsMigrationEngine implementation whose explicitly implemented
 * MigrateSettingsToLatest ignores the given settings and returns the default value of
 * ReportElementSettingsVO.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot
{
    internal abstract class ISettingsMigrationEngineContract : ISettingsMigrationEngine
    {
        IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementSettingsVO ISettingsMigrationEngine.MigrateSettingsToLatest(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementSettingsVO currentSettings)
        {
            return default(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementSettingsVO);
        }
    }
}
