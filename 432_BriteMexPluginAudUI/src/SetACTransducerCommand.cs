/*
 * Passes the runtime state's CurrentTM to the service's transducer update for AC curves, only when
 * an audiometer is present.
 */
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI {
    class SetACTransducerCommand : ServiceCommandEx {
        public SetACTransducerCommand(AudService service) : base(service) { }

        public override void Execute() {
            if (service.Audiometer != null)
                service.ModifyTransTypeForAcCurves(service.Configuration.RuntimeState.CurrentTM);
        }
    }
}
