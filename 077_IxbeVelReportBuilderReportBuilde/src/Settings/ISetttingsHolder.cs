/*
 * Holds element settings that UpdateSettings replaces and GetSettings reads back.
 */
namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings
{
    public interface ISetttingsHolder
    {
        void UpdateSettings(ReportElementSettingsVO settings);

        ReportElementSettingsVO GetSettings();
    }
}
