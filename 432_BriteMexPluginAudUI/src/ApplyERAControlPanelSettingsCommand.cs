/*
 * Asks the service to update the ERA control panel settings, and does nothing when the service's
 * Audiometer is null.
 */
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI {
    class ApplyERAControlPanelSettingsCommand : ServiceCommandEx {
        public ApplyERAControlPanelSettingsCommand(AudService service) : base(service) { }

        public override void Execute() {
            if (service.Audiometer != null)
                service.UpdateEraControlPanelSettings();
        }
    }
}
