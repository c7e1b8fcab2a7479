using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Pmm.NoiseReductionPresentation.ViewModel.NoiseReductionGainDifference
{
    /// <summary>
    /// The report element this folder's NoiseReductionGainDifferenceViewModel shows; created through IObjectFactory.
    /// </summary>
    public interface INoiseReductionGainDifferenceViewModel : IReportElement, IDependency
    {
    }
}
