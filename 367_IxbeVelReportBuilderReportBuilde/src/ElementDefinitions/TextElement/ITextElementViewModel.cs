using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.TextElement
{
    /// <summary>
    /// View model of the text element.
    /// </summary>
    public interface ITextElementViewModel : IReportElement, IDependency
    {
    }
}
