/*
 * Saves the device's measurement settings into one static slot shared by every instance and later
 * writes them back, so a Store must come before each Restore.
 */
using System;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Stores the measurement settings of the audiometer and restores them later
    /// </summary>
    internal class StoreMeasurementSettings : IAudiometerControlCommand
    {
        IAudioDevice _audiometer;
        StoreOption _storeOption;
        /// <summary>
        /// Null means nothing is saved. Store overwrites the slot and Restore empties it, so a
        /// second Restore without a new Store throws.
        /// </summary>
        internal static MeasurementSettings _settingsStore = null;

        internal StoreMeasurementSettings(IAudioDevice audiometer, StoreOption storeOption)
        {
            _audiometer = audiometer;
            _storeOption = storeOption;
        }

        bool IAudiometerControlCommand.ExecuteCommand()
        {
            if (_storeOption == StoreOption.Store)
            {
                _settingsStore = new MeasurementSettings( _audiometer.GetMeasurementSettings() );
                return true;
            }
            else if (_storeOption == StoreOption.Restore)
            {
                if (_settingsStore == null)
                {
                    throw new InvalidOperationException("It is no allowed to perform a restore operation before a store operation has been preformed.");
                }
                // The saved copy drops its device link and frequency limits before being sent
                // back.
                _settingsStore.Audiometer = null;
                // Clear the default values for MinFreq and MaxFreq before saving since these settings are not mutable
                _settingsStore.MinFreq = null;
                _settingsStore.MaxFreq = null;
                _audiometer.SetMeasurementSettings(_settingsStore);
                _settingsStore = null;
                return true;
            }
            // Any other option does nothing and reports failure.
            return false;
        }

    }
}
