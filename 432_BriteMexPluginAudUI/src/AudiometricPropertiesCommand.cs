/*
 * Opens the audiometric properties dialog and turns each edited field into its own data change
 * sent to the service. The tester, serial number, test date and calibration date are read from the
 * current audiogram before the dialog opens. After the dialog closes, only a value that differs
 * from its captured one produces a change. Nothing is sent if the dialog is not closed with OK or
 * the runtime state is not CONNECTED.
 */
using System;

// ReSharper disable once CheckNamespace
namespace BriteMex.Plugin.Aud.UI {
    using System.Windows.Forms;

    using BriteMex.Plugin.Aud.Logic;

    /// <summary>
    /// Command for editing the audiometric properties.
    /// </summary>
    class AudiometricPropertiesCommand : ServiceCommand {
        /// <summary>
        /// Initializes a new instance of the <see cref="AudiometricPropertiesCommand"/> class.
        /// </summary>
        /// <param name="service">
        /// The service.
        /// </param>
        public AudiometricPropertiesCommand(AudService service)
            : base(service) {
        }

        /// <summary>
        /// Execute the command.
        /// </summary>
        public override void Execute() {
            // These are the baselines when there is no audiogram: empty strings, today for the
            // test date and DateTime.MinValue for calibration. A dialog value that differs from
            // them counts as a change.
            string originalTester = string.Empty;
            string originalSerialNumber = string.Empty;
            DateTime originalTestDate = DateTime.Today;
            DateTime originalCalibrationDate = DateTime.MinValue;

            if (service.Audiogram != null) {
                originalTester = service.Audiogram.AudiometricProperty.Tester;
                originalSerialNumber = service.Audiogram.Tone.DeviceInfo.SerialNumber;
                originalTestDate = service.Audiogram.AudiometricProperty.DateTestPerformed;
                originalCalibrationDate = service.Audiogram.Tone.DeviceInfo.DateOfLastCalibration;
            }

            AudiometricProperties form = new AudiometricProperties(
                service.Configuration,
                service.Audiogram,
                service.Audiometer);

            DialogResult result = form.ShowDialog();

            // A cancelled dialog or a non-connected state drops every edit, because the
            // comparisons below run only after OK while connected.
            if (result != DialogResult.OK ||
                service.Configuration.RuntimeState.ConnectionState !=
                Plugin.Aud.ConnectionState.CONNECTED) {
                return;
            }

            if (form.Tester != originalTester) {
                IAudiometricPropertiesTesterChange dataChange = new AudiometricPropertiesTesterChange();
                dataChange.Tester = form.Tester;
                service.ModifyData(dataChange);
            }

            // Only the date part is compared, so 10:00 and 14:30 on the same day send no change.
            // When the dates differ, the full form value is stored.
            if (form.TestDate.Date != originalTestDate.Date) {
                IAudiometricPropertiesTestDateChange dataChange = new AudiometricPropertiesTestDateChange();
                dataChange.TestDate = form.TestDate;
                service.ModifyData(dataChange);
            }

            if (form.SerialNumber != originalSerialNumber) {
                // The manual-entry serial number in runtime state is updated before the data
                // change is sent.
                service.Configuration.RuntimeState.ManualEntrySerialNumber = form.SerialNumber;

                IAudiometerSNChange dataChange = new AudiometerSNChange();
                dataChange.SerialNumber = form.SerialNumber;
                service.ModifyData(dataChange);
            }

            if (form.CalibrationDate != originalCalibrationDate) {
                // The calibration date is written to the device only when an audiometer exists,
                // but the data change below is sent in either case.
                if (service.Audiometer != null) {
                    service.Audiometer.SetDateOfLastCalibration(form.CalibrationDate);
                }

                IAudiometricPropertiesCalibrationDateChange dataChange = new AudiometricPropertiesCalibrationDateChange();
                dataChange.CalibrationDate = form.CalibrationDate;
                service.ModifyData(dataChange);
            }
        }
    }
}
