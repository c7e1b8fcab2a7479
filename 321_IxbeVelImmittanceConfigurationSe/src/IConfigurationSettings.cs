using IxbeVel.Immittance.Interface;
using System.Collections.Generic;
using System;

namespace IxbeVel.Immittance.ConfigurationSettings.Interface
{
    /// <summary>
    /// Read-only view of the current module settings. Changes go through
    /// SetConfigurationSettingsCommand.
    /// </summary>
    public interface IConfigurationSettings
    {
        /// <summary>
        /// The currently selected device the user
        /// has selected to use for immittance testing.
        /// </summary>
        PersistedDeviceInfo SelectedDevice { get; }

        /// <summary>
        /// Used to store the parameters used in annual calibration. For example: logo image and
        /// logo height.
        /// </summary>
        PersistedCalibrationSettings AnnualCalibrationSettings { get; }

        PersistedDeviceList KnownDevices { get; }

        bool UseOnlyOtoAir { get; }

        /// <summary>
        /// Maps a probe-tone frequency to whether it can be toggled.
        /// </summary>
        Dictionary<Int32, Boolean> ProbeToneFrequenciesAvailableForToggle { get; }

        DeviceSoundOptions DeviceSoundOptions{ get; }

        bool AutoStartHighSensitivityEnabled{ get; }

        /// <summary>
        /// Untyped lookup by ConfigurationSettingId. The caller must cast the result to the type of
        /// that setting.
        /// </summary>
        object GetProperty(ConfigurationSettingId id);
    }
}
