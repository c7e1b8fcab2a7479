
namespace IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot
{
    public interface ISettingsMigrationEngine
    {
        IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementSettingsVO MigrateSettingsToLatest(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementSettingsVO currentSettings);
    }
}
