using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.OTObaseElements.Presentation.ViewModel.PatientComment
{
    /// <summary>
    /// The patient comment as a report element; a new one each time.
    /// </summary>
    public interface IPatientCommentViewModel : IReportElement, IDependency
    {
    }
}
