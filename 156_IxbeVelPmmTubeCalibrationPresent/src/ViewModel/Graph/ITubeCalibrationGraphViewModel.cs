using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Pmm.TubeCalibrationPresentation.ViewModel.Graph
{
    /// <summary>
    /// The report element showing the probe-tube calibration curve of an ear.
    /// </summary>
    public interface ITubeCalibrationGraphViewModel : IReportElement, IDependency
    {
    }
}
