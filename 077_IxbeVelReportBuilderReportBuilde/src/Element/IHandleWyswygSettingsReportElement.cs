/*
 * Report element told whether to use the template-defined settings.
 */
namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element
{
    public interface IHandleWyswygSettingsReportElement : IReportElement
    {
        void SetWyswygMode(bool useTemplateSettings);
    }
}
