using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Audiometry.PediatricPresentation.ViewModel.PediatricTable
{
    /// <summary>
    /// The pediatric front page as a report element; a new one each time.
    /// </summary>
    public interface IPediatricTableViewModel : IReportElement, IDependency
    {
    }
}
