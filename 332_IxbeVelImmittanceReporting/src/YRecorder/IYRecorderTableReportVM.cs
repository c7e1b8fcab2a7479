using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;

namespace IxbeVel.Immittance.Reporting.YRecorder
{
    /// <summary>
    /// The report element its definition provider makes: a new one for each element.
    /// </summary>
    public interface IYRecorderTableReportVM : IDependency, IMultipageReportElement, IReportElement
    {
    }
}
