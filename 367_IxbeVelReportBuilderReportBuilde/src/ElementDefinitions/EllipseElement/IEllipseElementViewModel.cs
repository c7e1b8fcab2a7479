using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.EllipseElement
{
    /// <summary>
    /// View model of the ellipse element.
    /// </summary>
    public interface IEllipseElementViewModel : IReportElement, IDependency
    {
    }
}
