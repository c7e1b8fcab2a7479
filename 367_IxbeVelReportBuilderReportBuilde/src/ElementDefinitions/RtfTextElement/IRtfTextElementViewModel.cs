using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.RtfTextElement
{
    /// <summary>
    /// View model of the formatted (RTF) text element.
    /// </summary>
    public interface IRtfTextElementViewModel : IReportElement, IDependency
    {
        string RtfText { get; set; }
        bool IsDesignMode { get; set; }
    }
}
