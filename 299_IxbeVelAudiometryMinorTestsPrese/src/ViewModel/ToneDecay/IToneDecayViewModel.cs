using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;

namespace IxbeVel.Audiometry.MinorTestsPresentation.ViewModel.ToneDecay
{
    /// <summary>
    /// The tone decay result table as a report element; a new one each time.
    /// </summary>
    public interface IToneDecayViewModel : IReportElement, IHandleDesignModeReportElement, IDependency
    {
    }
}
