/*
 * Declares an internal report page view model that adds nothing to ReportPageBaseVM and sets no
 * state.
 */
namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration.Report
{
	using Jalvetro.Framework.DI.Interface.Register;
	using NorsaVel.WpfMvvm;
	using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
	using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;

	class EquipmentDetailsVM : ReportPageBaseVM
	{		
		public EquipmentDetailsVM()
		{
		}
	}
}
