/*
 * Stores the ManualEntryType from Tag in the general measurement settings, together with the
 * audiometer reported by the device capabilities.
 */
using BriteMex.Data.Audiogram.Aud200_2;
using BriteMex.Data.Audiogram.Aud200_5;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI {
	class SetManualEntryTypeCommand : ServiceCommandEx {
		public SetManualEntryTypeCommand(AudService service) : base(service) { }

		public override void Execute() {
			service.Configuration.GeneralMeasurementSettings.ManualEntryType = (ManualEntryType) Tag;
			// This reads service.Audiometer with no null check, so an audiometer must be set
			// before this command runs.
			service.Configuration.GeneralMeasurementSettings.Audiometer =
				service.Audiometer.DeviceCapabilities.Audiometer;
		}
	}
}
