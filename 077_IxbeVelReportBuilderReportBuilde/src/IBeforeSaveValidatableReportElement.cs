/*
 * Element consulted before saving; PrepareSave takes the settings by ref, so it may replace them,
 * and returns a bool.
 */
namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface
{
    public interface IBeforeSaveValidatableReportElement
    {
        bool PrepareSave(ref ReportElementSettingsVO settings);
    }
}
