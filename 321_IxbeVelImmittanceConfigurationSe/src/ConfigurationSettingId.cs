using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.ConfigurationSettings.Interface
{
    /// <summary>
    /// Keys for NewSettings dictionaries. The numeric values are explicit, so renumbering would
    /// change what existing numeric values map to.
    /// </summary>
    public enum ConfigurationSettingId
    {
        /// <summary>
        /// Zero is the default value of the enum.
        /// </summary>
        Unknown = 0,
        UseOnlyOTOair = 1,
        SelectedDevice = 2,
        KnownDevices = 3,
        AnnualCalibrationSettings = 4,
        DeviceSoundOptions = 5,
        AutoStartHighSensitivityEnabled = 6,
        AvailableProbeToneFrequenciesForToggle = 7,
        // Members of the version the callers use (the settings query model, 320): the same
        // settings the plug-in's configuration (455) and the device manager (333) send.
        Error,
        SetAnnualCalibrationSettings = AnnualCalibrationSettings,
        SetDeviceSoundOptions = DeviceSoundOptions,
        SetHighSensitivityAutoStart = AutoStartHighSensitivityEnabled,
        SetKnownDevices = KnownDevices,
        SetProbeToneFrequenciesToUseList = AvailableProbeToneFrequenciesForToggle,
        SetSelectedDevice = SelectedDevice,
        SetUseOnlyOtoAir = UseOnlyOTOair,
        // Members of the version the callers use.
        UseOnlyOtoAirEnabled = UseOnlyOTOair,
        // Members of the version the callers use.
        UseOnlyOtoAir = UseOnlyOTOair,
        ProbeToneFrequencyToggleFrequenciesAvailable = AvailableProbeToneFrequenciesForToggle,
        ProbeToneFrequencyToggleAvailable = AvailableProbeToneFrequenciesForToggle,
        // Members of the version the presentation (331) uses.
        ProbeToneFrequenciesToToggle = AvailableProbeToneFrequenciesForToggle
    }

}
