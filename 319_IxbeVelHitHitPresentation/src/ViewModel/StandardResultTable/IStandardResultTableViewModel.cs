using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Hit.HitPresentation.ViewModel.StandardResultTable
{
    /// <summary>
    /// The standard test result table as a report element; a new one each time.
    /// </summary>
    public interface IStandardResultTableViewModel : IReportElement, IDependency
    {
    }
}
