/*
 * Records a new speaker selection for a given virtual channel in a fresh settings object through
 * the shared helper; no configuration is passed to the base command.
 */
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI
{
    internal class SpeakerConfigurationChange : CPCommandBase<SpeakerSelection>
    {
        private readonly VirtualChannel virtualChannel;

        #region constructors

        internal SpeakerConfigurationChange(Logic.IAudioDevice audiometer, SpeakerSelection speakerSelection, VirtualChannel? channel)
            : base(audiometer, speakerSelection)

        {
            // The explicit cast from the nullable channel throws InvalidOperationException when no
            // channel is given.
            virtualChannel = (VirtualChannel)channel;
        }

        #endregion

        #region public methods

        protected override MeasurementSettings GetMeasurementSettings()
        {
            var ms = new MeasurementSettings(false);

            Logic.MeasurementSettingsHelper.SetDeviceSpeakerConfigurationChanged(ms, this.TheNewValue, virtualChannel);

            return ms;
        }

        #endregion
    }
}
