namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration.Report
{
	using Jalvetro.Framework.DI.Interface.Register;
	using IxbeVel.Immittance.DeviceValues.Interface;
	using IxbeVel.Immittance.TestModel.Interface;
	using IxbeVel.Immittance.Zodiac.Interface.Calibration.Model;
	using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;

	/// <summary>
	/// View model for Diagnostic Probe
	/// </summary>
	[RegisterResource("Calibration\\Report\\ReportResources.xaml")]
	[RegisterType(typeof(IDiagnosticProbeCalibrationVM))]
	public class DiagnosticProbeCalibrationVM : ProbeCalibrationVM, IDiagnosticProbeCalibrationVM
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DiagnosticProbeCalibrationVM"/> class.
		/// </summary>
		/// <param name="repository">Interface for retriving calibration data</param>
		/// <param name="deviceDetailsProvider">Provides details of the device itself</param>
		public DiagnosticProbeCalibrationVM(
			ICalibrationModelRepository repository,
			IDeviceDetailsProvider      deviceDetailsProvider
		) : base(GetReadModel(repository), deviceDetailsProvider, false)
		{
			// Created on its own rather than as a child of the main report, so it numbers itself
			// as page 1 of 1.
			this.Page = 1;
			this.Pages = 1;
			this.SinglePage = true;

			// The standalone probe page prints without the logo.
			this.ShowLogo = false;
		}
	}
}
