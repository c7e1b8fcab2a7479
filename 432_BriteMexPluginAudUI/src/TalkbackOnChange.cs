/*
 * Commands that switch talkback: one sets the flag it is given, the other reads the current
 * settings handed to it and requests the opposite. Both put only the talkback flag into a fresh
 * settings object through the same helper.
 */
namespace BriteMex.Plugin.Aud.UI
{
    internal class TalkbackOnChange : CPCommandBase<bool>
    {
        #region constructors

        internal TalkbackOnChange(Logic.IAudioDevice audiometer, bool on, VirtualChannel? channel, Data.Configuration.IConfiguration config)
            : base(audiometer, on, channel, config)
        {
        }

        #endregion

        #region public methods

        protected override MeasurementSettings GetMeasurementSettings()
        {
            var ms = new MeasurementSettings(false);

            Logic.MeasurementSettingsHelper.SetDeviceTalkbackOnChanged(ms, this.TheNewValue);

            return ms;
        }

        #endregion
    }

    internal class ToggleTalkback : ToggleCommandBase
    {
        #region constructors

        internal ToggleTalkback(Logic.IAudioDevice audiometer)
            : base(audiometer)
        {
        }

        #endregion

        protected override MeasurementSettings GetMeasurementSettings(IMeasurementSettings currentMeasSettings)
        {
            var ms = new MeasurementSettings(false);

            // Comparing with false gives the inverse: on becomes off and off becomes on.
            Logic.MeasurementSettingsHelper.SetDeviceTalkbackOnChanged(ms, currentMeasSettings.InterCom.TalkbackOn == false);

            return ms;
        }
    }
}
