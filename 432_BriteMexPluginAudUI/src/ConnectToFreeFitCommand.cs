/*
 * Passes the boolean held in Tag to the service's FreeFit connection call; Tag must be a bool.
 */
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI {
    class ConnectToFreeFitCommand : ServiceCommandEx {
        public ConnectToFreeFitCommand(AudService service) : base(service) { }

        public override void Execute() {
            service.ConnectToFreeFit((bool)Tag);
        }
    }
}
