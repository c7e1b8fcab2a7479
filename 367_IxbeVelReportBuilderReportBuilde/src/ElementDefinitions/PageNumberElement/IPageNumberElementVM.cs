using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.PageNumberElement
{
    /// <summary>
    /// View model of the page number element.
    /// </summary>
    public interface IPageNumberElementVM : IReportElement, IDependency
    {
    }
}
