/*
 * Registers a report element provider keyed by the insert contra page type string. Its shared base
 * builds InsertContraCalibrationVM instances through the injected factory under the calibration
 * certificate.
 */
namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration.Report
{
	using Jalvetro.Framework.DI.Interface;
	using Jalvetro.Framework.DI.Interface.Register;
	using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

	/// <summary>
	/// Report definition for Insert-Contra Reflex calibration
	/// </summary>
	[RegisterType(typeof(IReportElementDefinitionProvider))]
	public class ReportDefinitionProviderInsertContra: ReportDefinitionProviderBase<InsertContraCalibrationVM>
	{
		public ReportDefinitionProviderInsertContra(IObjectFactory<InsertContraCalibrationVM> factory) : 
			base("IxbeVel.Immittance.Zodiac.Calibration.InsertContraPage", factory)
		{
		}
	}
}
