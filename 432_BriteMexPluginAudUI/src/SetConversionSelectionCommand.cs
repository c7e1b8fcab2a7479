/*
 * Stores the ERAConversionSelection from Tag in the tone measurement settings, whereas
 * ChangeConversionSelectionCommand writes it to the current audiogram.
 */
using BriteMex.Data.Audiogram.Aud200_5;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI {
	class SetConversionSelectionCommand : ServiceCommandEx {
		public SetConversionSelectionCommand(AudService service) : base(service) {
		}

		public override void Execute() {
			service.Configuration.ToneMeasurementSettings.ERAConversionSelection = (ERAConversionSelection) Tag;
		}
	}
}
