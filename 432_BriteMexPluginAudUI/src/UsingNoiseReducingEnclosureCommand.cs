/*
 * Stores the bool in Tag as the general measurement setting for whether a noise-reducing enclosure
 * is in use; Tag must be a bool.
 */
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI {
    class UsingNoiseReducingEnclosureCommand : ServiceCommandEx {
        public UsingNoiseReducingEnclosureCommand(AudService service) : base(service) { }
        public override void Execute() {
            service.Configuration.GeneralMeasurementSettings.UsingNoiseReducingEnclosure = (bool)Tag;
        }
    }
}
