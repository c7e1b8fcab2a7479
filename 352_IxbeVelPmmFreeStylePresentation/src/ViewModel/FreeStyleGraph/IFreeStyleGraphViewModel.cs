using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Pmm.FreeStylePresentation.ViewModel.FreeStyleGraph
{
    /// <summary>
    /// The report element this folder's FreeStyleGraphViewModel shows; created through IObjectFactory.
    /// </summary>
    public interface IFreeStyleGraphViewModel : IReportElement, IDependency
    {
    }
}
