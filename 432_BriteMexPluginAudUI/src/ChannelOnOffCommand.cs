using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    internal class ChannelOnOffCommand : CPCommandBase<bool>
    {
        private readonly TM activeTM;

        internal ChannelOnOffCommand(IAudioDevice audiometer, bool on, VirtualChannel channel, IConfiguration config, TM activeTM)
            : base(audiometer, on, channel, config)
        {
            this.activeTM = activeTM;
        }

        /// <summary>
        /// Switches the channel on or off; in speech in quiet only channel 1 can be switched.
        /// </summary>
        protected override MeasurementSettings GetMeasurementSettings()
        {
            MeasurementSettings settings = new MeasurementSettings(false);

            ///in case of TM speech in quiet only channel1 can be turned off
            if (activeTM == TM.SpeechInQuiet)
            {
                // Returning null sends nothing, so channel 2 cannot be switched here.
                if (Channel != Channel.Channel1)
                    return null;
            }
            MeasurementSettingsHelper.SetDeviceChannelOnOffChanged(settings, TheNewValue, Channel);

            return settings;
        }
    }
}
