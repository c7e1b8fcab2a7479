using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Audiometry.AblbPresentation.ViewModel.AblbGraph
{
    /// <summary>
    /// The ABLB graph as a report element, registered under this interface for its definition
    /// provider; a new one each time.
    /// </summary>
    public interface IAblbGraphViewModel : IReportElement, IDependency
    {
    }
}
