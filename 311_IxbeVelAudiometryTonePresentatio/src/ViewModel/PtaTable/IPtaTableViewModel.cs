using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.PtaTable
{
    /// <summary>
    /// The pure tone average table as a report element; a new one each time.
    /// </summary>
    public interface IPtaTableViewModel : IReportElement, IDependency
    {
    }
}
