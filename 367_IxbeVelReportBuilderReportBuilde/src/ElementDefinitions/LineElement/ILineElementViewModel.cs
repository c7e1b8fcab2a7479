using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.LineElement
{
    /// <summary>
    /// View model of the line element.
    /// </summary>
    public interface ILineElementViewModel : IReportElement, IDependency
    {
    }
}
