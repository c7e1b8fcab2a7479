using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Pmm.NoiseReductionPresentation.ViewModel.DataTable
{
    /// <summary>
    /// The report element this folder's NoiseReductionDataTableViewModel shows; created through IObjectFactory.
    /// </summary>
    public interface INoiseReductionDataTableViewModel : IReportElement, IDependency
    {
    }
}
