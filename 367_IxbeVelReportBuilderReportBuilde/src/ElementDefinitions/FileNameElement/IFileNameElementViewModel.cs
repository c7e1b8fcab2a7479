using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FileNameElement
{
    /// <summary>
    /// View model of the file name element.
    /// </summary>
    public interface IFileNameElementViewModel : IReportElement, IDependency
    {
    }
}
