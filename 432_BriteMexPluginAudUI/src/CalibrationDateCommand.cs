using System;

using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI {
    /// <summary>
    /// Command for changing the calibration date.
    /// </summary>
    class CalibrationDateCommand : ServiceCommandEx {
        /// <summary>
        /// Initializes a new instance of the <see cref="CalibrationDateCommand"/> class. 
        /// </summary>
        /// <param name="service">
        /// The service.
        /// </param>
        public CalibrationDateCommand(AudService service)
            : base(service) {
        }

        /// <summary>
        /// Execute the command.
        /// </summary>
        public override void Execute() {
            // The date goes to the device only when an audiometer exists, while the data change is
            // always recorded. Tag must be a boxed DateTime.
            if (service.Audiometer != null)
				service.Audiometer.SetDateOfLastCalibration((DateTime) Tag);
			IAudiometricPropertiesCalibrationDateChange dataChange = new AudiometricPropertiesCalibrationDateChange();
			dataChange.CalibrationDate = (DateTime) Tag;
			service.ModifyData(dataChange);
		}
    }
}
