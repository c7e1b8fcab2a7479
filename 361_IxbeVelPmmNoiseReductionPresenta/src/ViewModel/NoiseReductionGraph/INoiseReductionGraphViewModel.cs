using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Pmm.NoiseReductionPresentation.ViewModel.NoiseReductionGraph
{
    /// <summary>
    /// The report element this folder's NoiseReductionGraphViewModel shows; created through IObjectFactory.
    /// </summary>
    public interface INoiseReductionGraphViewModel : IReportElement, IDependency
    {
    }
}
