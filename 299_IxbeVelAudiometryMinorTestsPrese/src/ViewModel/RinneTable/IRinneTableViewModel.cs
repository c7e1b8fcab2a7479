using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;

namespace IxbeVel.Audiometry.MinorTestsPresentation.ViewModel.RinneTable
{
    /// <summary>
    /// The Rinne result table as a report element; a new one each time.
    /// </summary>
    public interface IRinneTableViewModel : IReportElement, IHandleDesignModeReportElement, IHandleShowOnlyIfContent, IDependency
    {
    }
}
