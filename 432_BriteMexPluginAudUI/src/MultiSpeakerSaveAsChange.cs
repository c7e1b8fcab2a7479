/*
 * Sets the multi-speaker save-as value to the given EarStates in a fresh settings object via the
 * shared helper and returns it; the channel and configuration are only passed on to the base
 * command.
 */
namespace BriteMex.Plugin.Aud.UI
{
    internal class MultiSpeakerSaveAsChange : CPCommandBase<EarStates>
    {
        #region constructors

        internal MultiSpeakerSaveAsChange(Logic.IAudioDevice audiometer, EarStates earStates, VirtualChannel? channel, Data.Configuration.IConfiguration config)
            : base(audiometer, earStates, channel, config)
        {
        }

        #endregion

        #region public methods

        protected override MeasurementSettings GetMeasurementSettings()
        {
            var ms = new MeasurementSettings(false);

            Logic.MeasurementSettingsHelper.SetDeviceMultiSpeakerSaveAsChanged(ms, this.TheNewValue);

            return ms;
        }

        #endregion
    }
}
