using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.TemplateIdentificationElement
{
    /// <summary>
    /// View model of the template identification element.
    /// </summary>
    public interface ITemplateIdentificationElementViewModel : IReportElement, IDependency
    {
    }
}
