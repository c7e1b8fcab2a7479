/*
 * Carries a single DeviceInfo to DeviceFoundEventHandler subscribers; it is set once in the
 * constructor, stored without a null check and exposed read-only.
 */
using System;

using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;

namespace BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager
{
    public class DeviceInfoEventArgs : EventArgs
    {
        private readonly DeviceInfo deviceInfo;

        public DeviceInfoEventArgs(DeviceInfo deviceInfo)
        {
            this.deviceInfo = deviceInfo;
        }

        public DeviceInfo DeviceInfo
        {
            get { return deviceInfo; }
        }
    }
}
