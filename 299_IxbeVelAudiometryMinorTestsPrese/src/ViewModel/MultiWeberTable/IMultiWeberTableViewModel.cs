using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;

namespace IxbeVel.Audiometry.MinorTestsPresentation.ViewModel.MultiWeberTable
{
    /// <summary>
    /// The Weber results at several frequencies as a report element; a new one each time.
    /// </summary>
    public interface IMultiWeberTableViewModel : IReportElement, IHandleDesignModeReportElement, IHandleShowOnlyIfContent, IDependency
    {
    }
}
