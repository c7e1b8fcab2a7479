/*
 * Registers a report element provider keyed by the quick check probe page type string. Its shared
 * base builds QuickCheckProbeCalibrationVM instances through the injected factory under the
 * calibration certificate.
 */
namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration.Report
{
	using Jalvetro.Framework.DI.Interface;
	using Jalvetro.Framework.DI.Interface.Register;
	using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

	/// <summary>
	/// Report definition for quick check probe.
	/// </summary>
	[RegisterType(typeof(IReportElementDefinitionProvider))]
	public class ReportDefinitionProviderQuickCheckProbe : ReportDefinitionProviderBase<QuickCheckProbeCalibrationVM>
	{
		public ReportDefinitionProviderQuickCheckProbe(IObjectFactory<QuickCheckProbeCalibrationVM> factory) : 
			base("IxbeVel.Immittance.Zodiac.Calibration.QuickCheckProbePage", factory)
		{
		}
	}
}
