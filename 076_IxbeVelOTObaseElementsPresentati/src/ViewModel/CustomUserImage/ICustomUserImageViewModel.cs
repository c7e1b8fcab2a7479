using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.OTObaseElements.Presentation.ViewModel.CustomUserImage
{
    /// <summary>
    /// The custom user image as a report element; a new one each time.
    /// </summary>
    public interface ICustomUserImageViewModel : IReportElement, IDependency
    {
    }
}
