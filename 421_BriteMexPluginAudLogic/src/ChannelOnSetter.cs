using BriteMex.Drivers;
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Switches the device's two output channels through the measurement settings command.
    /// </summary>
    internal class ChannelOnSetter : ISetChannelOn
    {
        private readonly IAudDevice<IDeviceOptions> _device;

        #region Constructor
        internal ChannelOnSetter(IAudDevice<IDeviceOptions> device)
        {
            _device = device;
        }
        #endregion

        #region ISetChannelOn Members

        /// <summary>
        /// Sets whether channel one channel two are allowed to play sounds or not
        /// </summary>
        /// <param name="channel1On">channel 1 on</param>
        /// <param name="channel2On">channel 2 on</param>
        public void SetChannelOn(bool? channel1On, bool? channel2On)
        {
            // Any failure while requesting or executing the command is swallowed, so callers get
            // no sign that the channels were not set.
            try
            {
                ISetMeasurementSettingsCommand cmd = DeviceBase.Command<ISetMeasurementSettingsCommand>.Request(_device);
                // A null argument is passed through to the command unchanged; what null means for
                // a channel is up to the command.
                cmd.SetChannelOn(channel1On, channel2On);
                _device.Execute(cmd);
            }
            catch
            {
            }
        }

        #endregion
    }
}
