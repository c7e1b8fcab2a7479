using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Provides access to audiometer functionality such as resource and settings management.
    /// </summary>
    internal sealed class AudiometerService
    {
        /// <summary>
        /// Provides internal access to an IAudioDevice instance.
        /// </summary>
        private readonly IAudioDevice _audiometer;

        /// <summary>
        /// Constructs an instance of <see cref="AudiometerService"/>.
        /// </summary>
        internal AudiometerService(IAudioDevice audiometer)
        {
            _audiometer = audiometer;
        }

        /// <summary>
        /// <see cref="IAudioDevice.ChangeMeasurementSetting"/>
        /// </summary>
        internal void ChangeMeasurementSetting(MeasurementSettingsChange change)
        {
            // Computed up front because the INTROCKER rule below needs it.
            bool channel2Change = EnumUtil.IsChannel2Change(change);
            // While INTROCKER is selected, channel 2 and ear-state changes are dropped and never
            // reach the device.
            if (AudKernelAccess.GetSelectedTm() == TM.INTROCKER)
            {
                if (channel2Change || change == MeasurementSettingsChange.EarState)
                    return;
            }
            // Forwarded only to a connected audiometer that can be controlled; otherwise the
            // change is silently ignored.
            if (((IMeasurementDevice)_audiometer).Connected && _audiometer.DeviceCapabilities.CanBeControlled) _audiometer.ChangeMeasurementSetting(change);
        }
    }
}
