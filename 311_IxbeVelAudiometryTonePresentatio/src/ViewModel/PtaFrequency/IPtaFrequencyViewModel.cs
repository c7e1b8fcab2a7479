using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.PtaFrequency
{
    /// <summary>
    /// The PTA frequency element as a report element; a new one each time.
    /// </summary>
    public interface IPtaFrequencyViewModel : IReportElement, IDependency
    {
    }
}
