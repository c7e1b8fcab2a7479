/*
 * Switches multi-speaker use on or off by recording the given flag in a fresh settings object
 * through the shared helper and returning it.
 */
namespace BriteMex.Plugin.Aud.UI
{
    internal class UseMultiSpeakerChange : CPCommandBase<bool>
    {
        #region constructors

        internal UseMultiSpeakerChange(Logic.IAudioDevice audiometer, bool on, VirtualChannel? channel, Data.Configuration.IConfiguration config)
            : base(audiometer, on, channel, config)
        {
        }

        #endregion

        #region public methods

        protected override MeasurementSettings GetMeasurementSettings()
        {
            var ms = new MeasurementSettings(false);

            Logic.MeasurementSettingsHelper.SetDeviceUseMultiSpeakerChanged(ms, this.TheNewValue);

            return ms;
        }

        #endregion
    }
}
