using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Hit.HitPresentation.ViewModel.FreeStyleResultTable
{
    /// <summary>
    /// The free-style result table as a report element; a new one each time.
    /// </summary>
    public interface IFreeStyleResultTableViewModel : IReportElement, IDependency
    {
    }
}
