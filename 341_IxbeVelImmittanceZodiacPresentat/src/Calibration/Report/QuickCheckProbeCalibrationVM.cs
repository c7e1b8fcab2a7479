/*
 * Builds a standalone one-page probe calibration report from the repository's read model, passing
 * true to the probe page base.
 */
namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration.Report
{
	using Jalvetro.Framework.DI.Interface.Register;
	using IxbeVel.Immittance.DeviceValues.Interface;
	using IxbeVel.Immittance.TestModel.Interface;
	using IxbeVel.Immittance.Zodiac.Interface.Calibration.Model;
	using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;

	/// <summary>
	/// View model for QuickCheck Probe
	/// </summary>
	[RegisterResource("Calibration\\Report\\ReportResources.xaml")]
	[RegisterType(typeof (IQuickCheckProbeCalibrationVM))]
	public class QuickCheckProbeCalibrationVM : ProbeCalibrationVM, IQuickCheckProbeCalibrationVM
	{
		public QuickCheckProbeCalibrationVM(
			ICalibrationModelRepository repository,
			IDeviceDetailsProvider deviceDetailsProvider
		) : base(GetReadModel(repository), deviceDetailsProvider, true)
		{
			// IsQuickCheck picks the screener probe, otherwise the diagnostic probe, and that
			// probe's serial number is shown on the page.
			var probe = this.IsQuickCheck
				? this.DeviceDetails.HardwareInfo.ScreenerProbe
				: DeviceDetails.HardwareInfo.DiagnosticProbe; 
			// A page and page count of 1 with SinglePage set make this its own report, printed
			// without the logo.
			this.Page = 1;
			this.Pages = 1;
			this.Serial = probe.SerialNumber;
			this.SinglePage = true;

			this.ShowLogo = false;
		}
	}
}
