using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.AudMethod
{
    /// <summary>
    /// The audiometric method element as a report element; a new one each time.
    /// </summary>
    public interface IAudMethodViewModel : IReportElement, IDependency
    {
    }
}
