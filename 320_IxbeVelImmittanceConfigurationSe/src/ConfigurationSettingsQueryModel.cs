#region USINGS

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface;
using IxbeVel.Immittance.ConfigurationSettings.Interface;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

#endregion

namespace IxbeVel.Immittance.ConfigurationSettings
{
    #region QUERYMODEL

    /// <summary>
    ///     This model maintains the state of all the device settings. The other models simply get a reference
    ///     </summary>
    public class ConfigurationSettingsQueryModel
        : IConfigurationSettings
          , IQueryModel<IEvent<ConfigurationSettingModelId>>
          , IQueryModel<ConfigurationSettingsUpdatedEvent>
    {
        #region setting access
        /// <summary>
        /// This is the selected or "current" device
        /// </summary>
        public PersistedDeviceInfo SelectedDevice { get; private set; }

        // *******************************************************
        // ******** THIS CONTAINS THE LIST OF KNOWN DEVICES
        /// <summary>
        ///     A list of devices that we know about - remember these are the OUI settings - so they control who we see as well
        /// as our selection. 
        /// </summary>
        public PersistedDeviceList KnownDevices { get; private set; }
        
        // *******************************************************
        // ******** THIS IS THE UM CALIBRATION SETTING
        /// <summary>
        /// These is the component that contains all localized calibration data, updated annually
        /// </summary>
        public PersistedCalibrationSettings AnnualCalibrationSettings { get; private set; }
        
        // *******************************************************
        // ******** THIS IS THE PERMITTED CONNECTION TYPE
        /// <summary>
        /// True if we are going to show only OtoAir devices (the current default)
        /// </summary>
        public bool UseOnlyOtoAir { get; private set; }

        // *******************************************************
        // ******** THIS IS THE PROBE TONE SELECTION PREFS
        /// <summary>
        /// Select probe tones to show when probe tone and multifrequency tests are run.  
        /// </summary>
        public Dictionary<int, bool> ProbeToneFrequenciesAvailableForToggle { get; private set; }

        // *******************************************************
        // ******** THIS CONTAINS THE NATIVE SOUND OPTIONS
        /// <summary>
        ///     The sound playback options supported by the device
        /// </summary>
        public DeviceSoundOptions DeviceSoundOptions { get; private set; }

        /// <summary>
        ///     flag indicating whether high sensitivity test is set to automatically be executed when contralateral stapedial reflex is executed
        /// </summary>
        public bool AutoStartHighSensitivityEnabled { get; private set; }

        #endregion
        /// <summary>
        /// Must match the four frequencies mapped below; arrays of any other length are ignored.
        /// </summary>
        private const int NumberOfProbeToneFreqencies = 4;
        /// <summary>
        ///     ctor
        /// </summary>
        public ConfigurationSettingsQueryModel()
        {
            // Fills the probe tone map up front so lookups by frequency work even before any reset
            // event arrives.
            InitializeProbeToneFrequenciesAvailableForToggle();
        }

        /// <summary>
        ///     reset to pristine state.
        /// </summary>
        public void Reset()
        {
            // KnownDevices is only ever set from an update, so it may still hold the null it
            // starts with.
            if (KnownDevices != null) KnownDevices.Clear();
            SelectedDevice = null;
            AnnualCalibrationSettings = null;
            // Reset leaves OtoAir-only on, not off, so a fresh state limits the devices shown.
            UseOnlyOtoAir = true;
            DeviceSoundOptions = null;
            AutoStartHighSensitivityEnabled = false;
            // A new map is built, so anyone holding the old one keeps the stale values.
            InitializeProbeToneFrequenciesAvailableForToggle();
        }

        #region IQueryModel<IEvent<ConfigurationSettingModelId>>

        /// <summary>
        ///     Process the generic event (ignored).
        /// </summary>
        /// <param name="ev"></param>
        public void Process(IEvent<ConfigurationSettingModelId> ev)
        {
            // don't care about anything else
        }

        #endregion

        #region IQueryModel<ConfigurationSettingsUpdatedEvent>

        /// <summary>
        ///     Process the setting change event.
        /// </summary>
        /// <param name="ev"></param>
        public void Process(ConfigurationSettingsUpdatedEvent ev)
        {
            // The cast requires the event to carry a Dictionary of id to object; any other type
            // throws here.
            SetSettings((Dictionary<ConfigurationSettingId, object>) ev.NewSettings);
        }

        /// <summary>
        ///     Update my state according to new settings
        /// </summary>
        /// <param name="newSettings"></param>
        private void SetSettings(Dictionary<ConfigurationSettingId, object> newSettings)
        {
            // Keys are applied in dictionary order; each value replaces the earlier one, and
            // absent keys keep their current value.
            foreach (KeyValuePair<ConfigurationSettingId, object> pair in newSettings)
            {
                switch (pair.Key)
                {
                    case ConfigurationSettingId.Error:
                        // Error is a marker id, not a setting, so finding it in an update is
                        // treated as a caller bug.
                        throw new InvalidOperationException("I can't handle this Id: " + pair.Key);

                    case ConfigurationSettingId.SetUseOnlyOtoAir:
                        // Each value is cast to the type its id implies; a value of the wrong type
                        // throws InvalidCastException partway, leaving earlier keys applied.
                        UseOnlyOtoAir = (bool) pair.Value;
                        break;

                    case ConfigurationSettingId.SetSelectedDevice:
                        SelectedDevice = (PersistedDeviceInfo) pair.Value;
                        break;

                    case ConfigurationSettingId.SetKnownDevices:
                        KnownDevices = (PersistedDeviceList) pair.Value;
                        break;

                    case ConfigurationSettingId.SetProbeToneFrequenciesToUseList:
                        // update the UI to only show selectable probe tones. Value 
                        // will contain a bool[] which will correspond to the 
                        // probe tone frequencies (226, 678, 800, 1000). 

                        if (((bool[]) pair.Value).Length == NumberOfProbeToneFreqencies)
                        {
                            // Example: {true,false,true,true} gives 226 on, 678 off, 800 on, 1000
                            // on.
                            ProbeToneFrequenciesAvailableForToggle =
                                SetProbeToneFrequenciesAvailableForToggle((bool[]) pair.Value);
                        }
                        break;

                    case ConfigurationSettingId.SetAnnualCalibrationSettings:
                        AnnualCalibrationSettings = (PersistedCalibrationSettings) pair.Value;
                        break;

                    case ConfigurationSettingId.SetDeviceSoundOptions:
                        DeviceSoundOptions = (DeviceSoundOptions) pair.Value;
                        break;
                    case ConfigurationSettingId.SetHighSensitivityAutoStart:
                        AutoStartHighSensitivityEnabled = (bool)pair.Value;
                        break;
                }
            }
        }

        #endregion

        /// <summary>
        ///     Get the requested property
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public object GetProperty(ConfigurationSettingId id)
        {
            // Ids without a case here, including any added later, throw instead of returning null.
            switch (id)
            {
                case ConfigurationSettingId.Error:
                    // Error is answered with null, while SetSettings throws for the same id.
                    return null;

                case ConfigurationSettingId.SetUseOnlyOtoAir:
                    return UseOnlyOtoAir;

                case ConfigurationSettingId.SetSelectedDevice:
                    return SelectedDevice;

                case ConfigurationSettingId.SetKnownDevices:
                    return KnownDevices;

                case ConfigurationSettingId.SetProbeToneFrequenciesToUseList:
                    // Returned as a fresh bool[] in the same 226, 678, 800, 1000 order that
                    // SetSettings accepts, so the value round-trips.
                    return GetProbeToneFrequenciesAvailableForToggle(ProbeToneFrequenciesAvailableForToggle);

                case ConfigurationSettingId.SetAnnualCalibrationSettings:
                    return AnnualCalibrationSettings;

                case ConfigurationSettingId.SetDeviceSoundOptions:
                    return DeviceSoundOptions;

                case ConfigurationSettingId.SetHighSensitivityAutoStart:
                    return AutoStartHighSensitivityEnabled;

                default:
                    throw new ArgumentOutOfRangeException("Unknown ConfigurationSettingId: " + id);
            }
        }

        /// <summary>
        ///     Converts a boolean array containing probe-tone frequency toggling 
        ///     data into a Dictionary<int,bool> to come up with a unified structure 
        ///     for use in the FVTD experiment view model.  
        /// </summary>
        /// <param name="frequenciesAvailable">dictionary containing probe-tone/high frequency association</param>
        /// <returns>expected dictionary value forl FVTD</returns>
        private Dictionary<int, bool> SetProbeToneFrequenciesAvailableForToggle(bool[] frequenciesAvailable)
        {
            // Index order is fixed: 0 to 226, 1 to 678, 2 to 800, 3 to 1000; the caller has
            // already checked there are four entries.
            return new Dictionary<int, bool>
            {
                {226, frequenciesAvailable[0]},
                {678, frequenciesAvailable[1]},
                {800, frequenciesAvailable[2]},
                {1000, frequenciesAvailable[3]}
            };
        }

        /// <summary>
        ///     Converts dictionary data into a bool[] array containing probe-tone frequency toggling data for use in the 
        ///     preferences dialog model.  
        /// </summary>
        /// <param name="frequenciesAvailable">set of probe-tone/high frequency data</param>
        /// <returns>expected bool[] value for use in preferences dialog model</returns>
        private bool[] GetProbeToneFrequenciesAvailableForToggle(Dictionary<int, bool> frequenciesAvailable)
        {
            // The indexer throws KeyNotFoundException if any of the four frequencies is missing,
            // so the map must always hold all four.
            return new[]
            {
                frequenciesAvailable[226],
                frequenciesAvailable[678],
                frequenciesAvailable[800],
                frequenciesAvailable[1000]
            };
        }

        /// <summary>
        ///     Pre-polulates the available probe tone frequencies for toggle with D2040.  In the 
        ///     unlikely or improbable event that the reset event is not processed, 
        ///     ProbeToneFrequenciesAvailableForToggle will be in its default ready-to-use state.
        /// </summary>
        private void InitializeProbeToneFrequenciesAvailableForToggle()
        {
            // All four tones default to enabled.
            ProbeToneFrequenciesAvailableForToggle = new Dictionary<int, bool>();
            ProbeToneFrequenciesAvailableForToggle.Add(226, true);
            ProbeToneFrequenciesAvailableForToggle.Add(678, true);
            ProbeToneFrequenciesAvailableForToggle.Add(800, true);
            ProbeToneFrequenciesAvailableForToggle.Add(1000, true);
        }
    }

    #endregion
}
