/*
 * Stores the ERAType from Tag in the general measurement settings, whereas ChangeEraTypeCommand
 * writes it to the current audiogram.
 */
using BriteMex.Data.Audiogram.Aud200_2;
using BriteMex.Data.Audiogram.Aud200_5;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI {
	class SetEraTypeCommand : ServiceCommandEx {
		public SetEraTypeCommand(AudService service) : base(service) { }
		public override void Execute() {
			service.Configuration.GeneralMeasurementSettings.EraType = (ERAType) Tag;
		}
	}
}
