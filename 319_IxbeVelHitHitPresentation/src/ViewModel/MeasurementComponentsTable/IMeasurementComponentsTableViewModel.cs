using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Hit.HitPresentation.ViewModel.MeasurementComponentsTable
{
    /// <summary>
    /// The table of the measurement components (hearing instrument, HIT box, coupler) as a report element; a new one each time.
    /// </summary>
    public interface IMeasurementComponentsTableViewModel : IReportElement, IDependency
    {
    }
}
