
/*
 * Takes an element's settings in whatever form they were stored and returns them in the latest
 * form. Its signature is the same as the loader's MigrateSettings.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot
{
    using Jalvetro.Framework.DI.Interface.Register;
    public interface ISettingsMigrationEngine : IDependency
    {
        IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementSettingsVO MigrateSettingsToLatest(IxbeVel.ReportBuilder.ReportBuilderModel.Interface.ReportElementSettingsVO currentSettings);
    }
}
