using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.ImageElement
{
    /// <summary>
    /// View model of the image element.
    /// </summary>
    public interface IImageElementVMInternal : IReportElement, IDependency
    {
    }
}
