/*
 * Calls the service's manual entry toggle, so each execution flips that state and two executions
 * restore it.
 */
using BriteMex.Plugin.Aud.Logic;

// ReSharper disable once CheckNamespace
namespace BriteMex.Plugin.Aud.UI {
    class ManualEntryCommand : ServiceCommand {
        public ManualEntryCommand(AudService service) : base(service) { }

        public override void Execute() {
            service.ToggleManualEntry();
        }
    }
}
