using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Pmm.NoiseReductionPresentation.ViewModel.NoiseReductionLegend
{
    /// <summary>
    /// The report element this folder's NoiseRedecutionLegendViewModel shows; created through IObjectFactory.
    /// </summary>
    public interface INoiseRedecutionLegendViewModel : IReportElement, IDependency
    {
    }
}
