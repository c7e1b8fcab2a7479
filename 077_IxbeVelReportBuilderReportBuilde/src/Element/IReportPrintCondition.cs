/*
 * Read-only print flags: anonymous, preliminary, black and white, direct print, and use of
 * template-defined settings.
 */
namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element
{
    public interface IReportPrintCondition
    {
        bool Anonymous { get; }
        bool Preliminary { get; }
        bool BlackAndWhite { get; }
        bool IsDirectPrint { get; }
        bool UseTemplateDefinedSettings { get; }
    }
}
