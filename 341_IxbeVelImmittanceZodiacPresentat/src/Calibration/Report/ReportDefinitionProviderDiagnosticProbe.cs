/*
 * Registers a report element provider keyed by the diagnostic probe page type string. Its shared
 * base builds DiagnosticProbeCalibrationVM instances through the injected factory and lists them
 * under the calibration certificate.
 */
namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration.Report
{
	using Jalvetro.Framework.DI.Interface;
	using Jalvetro.Framework.DI.Interface.Register;
	using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

	/// <summary>
	/// Report definition for Diagnostic Probe calibration
	/// </summary>
	[RegisterType(typeof(IReportElementDefinitionProvider))]
	public class ReportDefinitionProviderDiagnosticProbe : ReportDefinitionProviderBase<DiagnosticProbeCalibrationVM>
	{
		public ReportDefinitionProviderDiagnosticProbe(IObjectFactory<DiagnosticProbeCalibrationVM> factory) :
			base("IxbeVel.Immittance.Zodiac.Calibration.DiagnosticProbePage", factory)
		{
		}
	}
}
