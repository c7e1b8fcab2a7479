/*
 * Delegates to the service method of the same name; the command reads nothing from Tag and holds
 * no state.
 */
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI {
    class GetMaximumAmbientNoiseLevelCurveCommand : ServiceCommandEx {
        public GetMaximumAmbientNoiseLevelCurveCommand(AudService service) : base(service) { }

        public override void Execute() {
            service.GetMaximumAmbientNoiseLevelCurveCommand();
        }
    }
}
