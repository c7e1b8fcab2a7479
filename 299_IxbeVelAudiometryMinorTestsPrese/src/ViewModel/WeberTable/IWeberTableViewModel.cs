using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;

namespace IxbeVel.Audiometry.MinorTestsPresentation.ViewModel.WeberTable
{
    /// <summary>
    /// The Weber result table as a report element; a new one each time.
    /// </summary>
    public interface IWeberTableViewModel : IReportElement, IHandleDesignModeReportElement, IHandleShowOnlyIfContent, IDependency
    {
    }
}
