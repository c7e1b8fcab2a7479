/*
 * Lets the user edit the custom ABR and ASSR ERA conversion tables in a dialog, and stores both
 * tables back into the plugin configuration only when the dialog returns OK.
 */
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI {
	class EditERACustomConversionTableCommand : ServiceCommand {
		public EditERACustomConversionTableCommand(AudService service) : base(service) { }

		public override void Execute() {
			// The dialog receives clones, so edits made before a cancel leave the configured
			// tables unchanged.
			var form = new ERACustomConversionDialog(
				service.Configuration.PluginConfiguration.ERAConversion.CustomABR.Clone(),
				service.Configuration.PluginConfiguration.ERAConversion.CustomASSR.Clone());

			var result = form.ShowDialog();
			if (result != System.Windows.Forms.DialogResult.OK) {
				return;
			}

			service.Configuration.PluginConfiguration.ERAConversion.CustomABR = form.EraConversionTableABR;
			service.Configuration.PluginConfiguration.ERAConversion.CustomASSR = form.EraConversionTableASSR;
		}
	}
}
