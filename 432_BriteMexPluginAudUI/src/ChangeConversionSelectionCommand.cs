/*
 * Writes the ERAConversionSelection held in Tag into the current audiogram's tone data rather than
 * into the configuration.
 */
using BriteMex.Data.Audiogram.Aud200_5;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI {
	class ChangeConversionSelectionCommand : ServiceCommandEx {
		public ChangeConversionSelectionCommand(AudService service) : base(service) { }

		public override void Execute() {
			service.Audiogram.Tone.ERAConversionSelection = (ERAConversionSelection) Tag;
		}
	}
}
