/*
 * Registers a report element provider keyed by the supra contra page type string. Its shared base
 * builds SupraContraCalibrationVM instances through the injected factory under the calibration
 * certificate.
 */
namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration.Report
{
	using Jalvetro.Framework.DI.Interface;
	using Jalvetro.Framework.DI.Interface.Register;
	using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

	/// <summary>
	/// Report definition for Supra-Contra Reflex calibration
	/// </summary>
	[RegisterType(typeof(IReportElementDefinitionProvider))]
	public class ReportDefinitionProviderSupraContra : ReportDefinitionProviderBase<SupraContraCalibrationVM>
	{
		public ReportDefinitionProviderSupraContra(IObjectFactory<SupraContraCalibrationVM> factory) :
			base("IxbeVel.Immittance.Zodiac.Calibration.SupraContraPage", factory)
		{
		}
	}
}
