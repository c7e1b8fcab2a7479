/*
 * Maps a player button to a SISI counter change. Stop clears hits and increments and sets the Stop
 * state. Playback5 adds one hit, capped at the increment count. Every other case returns null,
 * which leaves the device state unchanged.
 */
namespace BriteMex.Plugin.Aud.UI {
    using BriteMex.Plugin.Aud.Data.Configuration;
    using BriteMex.Plugin.Aud.Logic;

    /// <summary>
    /// Updates the SISI hit counter and resets the SISI counters when stopped.
    /// </summary>
    internal class SisiScoreCounterChange : CPCommandBase<object> {

        internal SisiScoreCounterChange(IAudioDevice audiometer, object counterAction, IConfiguration config) : base(audiometer, counterAction, null, config) { }

        /// <summary>
        /// The current settings are needed because the new hit count is derived from the device's
        /// present count.
        /// </summary>
        protected override MeasurementSettings GetMeasurementSettings() {
            var measurementSettings = new MeasurementSettings(false);
            IMeasurementSettings currentSettings;
            Audiometer.GetMeasurementSettings(out currentSettings);

            // Player button 3 is the stop button.
            if ((PlayerButtonID)this.TheNewValue == PlayerButtonID.Stop) {
                // Both counters are reset in the same settings object that carries the Stop state.
                measurementSettings.SisiPoint.NoOfIncrements = 0;
                measurementSettings.SisiPoint.NoOfHits = 0;
                measurementSettings.State = MeasurementState.Stop;
                // The continuous setting for channel 1 is passed as false with the same stop
                // request.
                MeasurementSettingsHelper.SetDeviceContinuousChanged(measurementSettings, false, Channel.Channel1);
                return measurementSettings; 
            } else if ((PlayerButtonID)this.TheNewValue == PlayerButtonID.Playback5) {
                // For example, 4 hits with 10 increments gives 5, which is stored. 10 hits with 10
                // increments gives 11, which is above the limit, so the method returns null and
                // the count stays at 10.
                short noOfHits = (short)(currentSettings.SisiPoint.NoOfHits + 1);
                if (noOfHits <= currentSettings.SisiPoint.NoOfIncrements) {
                    measurementSettings.SisiPoint.NoOfHits = noOfHits;
                    return measurementSettings;
                }   
            }

            // all other keys will cause no change in device state
            return null;
        }
    }
}
