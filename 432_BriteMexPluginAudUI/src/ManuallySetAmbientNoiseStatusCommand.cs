/*
 * Passes the Status value held in Tag to the service's MpanlHandler to set the ambient noise
 * status manually.
 */
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI {
    class ManuallySetAmbientNoiseStatusCommand : ServiceCommandEx {
        public ManuallySetAmbientNoiseStatusCommand(AudService service) : base(service) { }

        public override void Execute() {
            service.MpanlHandler.SetManualAmbientNoiseStatus((Status)Tag);
        }
    }
}
