/*
 * Builds settings that carry a new TAUXParm value through the device auxiliary-parameter change.
 */
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Performs the Command
    /// </summary>
    internal class SrtDesignationCommand : CPCommandBase<TAUXParm>
    {
        /// <summary>
        /// Null goes to the base as the channel, so the change is not bound to a channel.
        /// </summary>
        internal SrtDesignationCommand(IAudioDevice audiometer, TAUXParm newValue, IConfiguration config)
            : base(audiometer, newValue, null, config)
        {
        }

        protected override MeasurementSettings GetMeasurementSettings()
        {
            MeasurementSettings settings = new MeasurementSettings(false);
            // The whole TAUXParm value goes to the helper, which marks the auxiliary parameters as
            // changed.
            MeasurementSettingsHelper.SetDeviceAuxParmsChanged(settings, TheNewValue);
            return settings;
        }
    }
}
