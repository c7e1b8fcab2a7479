/*
 * Flips the reverse flag of one channel from the device's current settings. For the BCL, BC and
 * BCHL TM values, it also mirrors the flag to the other channel and sets the special-test state to
 * match.
 */
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Performs the Command
    /// </summary>
    internal class ToggleContinuosCommand : ToggleCommandBase
    {
        private readonly TM activeTM;

        internal ToggleContinuosCommand(IAudioDevice audiometer, VirtualChannel? channel, TM activeTM)
            : base(audiometer, channel)
        {
            this.activeTM = activeTM;
        }

        protected override MeasurementSettings GetMeasurementSettings(IMeasurementSettings currentMeasSettings)
        {
            MeasurementSettings settings = new MeasurementSettings(false);

            // A channel that matches neither case sets no reverse flag here. Under BCL/BC/BCHL the
            // state logic below still runs on the flags as the new object holds them.
            switch (Channel)
            {
                case Channel.Channel1:
                    settings.Channel1Reverse = !currentMeasSettings.Channel1Reverse;
                    if (activeTM == TM.BCL || activeTM == TM.BC || activeTM == TM.BCHL)
                    {
                        // Copying the new value keeps both channels in step. For example, Channel1
                        // current false becomes true and Channel2 is also set to true.
                        settings.Channel2Reverse = settings.Channel1Reverse;
                    }
                    break;
                case Channel.Channel2:
                    settings.Channel2Reverse = !currentMeasSettings.Channel2Reverse;
                    if (activeTM == TM.BCL || activeTM == TM.BC || activeTM == TM.BCHL)
                    {
                        settings.Channel1Reverse = settings.Channel2Reverse;
                    }
                    break;
            }


            // Either flag being true gives Playing, otherwise Idle. In the example above both
            // flags are true, so the state becomes Playing; toggling again sets both to false and
            // gives Idle.
            if (activeTM == TM.BCL || activeTM == TM.BC || activeTM == TM.BCHL)
            {
                if (settings.Channel1Reverse == true || settings.Channel2Reverse == true)
                    MeasurementSettingsHelper.SetDeviceSpecialTestStateChanged(settings, MeasurementState.Playing);
                else
                    MeasurementSettingsHelper.SetDeviceSpecialTestStateChanged(settings, MeasurementState.Idle);
            }

            return settings;
        }

    }
}
