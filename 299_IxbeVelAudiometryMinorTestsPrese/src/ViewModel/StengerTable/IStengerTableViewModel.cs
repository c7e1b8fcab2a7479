using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;

namespace IxbeVel.Audiometry.MinorTestsPresentation.ViewModel.StengerTable
{
    /// <summary>
    /// The Stenger result table as a report element; a new one each time.
    /// </summary>
    public interface IStengerTableViewModel : IReportElement, IHandleDesignModeReportElement, IDependency
    {
    }
}
