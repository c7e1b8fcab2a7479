using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;

namespace IxbeVel.Immittance.Reporting.TympGraph
{
    /// <summary>
    /// The report element its definition provider makes: a new one for each element.
    /// </summary>
    public interface ITympGraphReportVM : IDependency, IHandleDesignModeReportElement
    {
    }
}
