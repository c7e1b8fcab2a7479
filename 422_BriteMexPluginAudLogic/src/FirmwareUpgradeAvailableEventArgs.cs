using System;

namespace BriteMex.Plugin.Aud.Logic {
    /// <summary>
    /// The device's firmware version against the newest one shipped and the minimum one required.
    /// </summary>
    public class FirmwareUpgradeAvailableEventArgs : EventArgs {
        public FirmwareUpgradeAvailableEventArgs(Version deviceVersion, Version newVersion, Version minimumVersion) {
            DeviceVersion = deviceVersion;
            NewVersion = newVersion;
            MinimumVersion = minimumVersion;
        }

        public Version DeviceVersion { get; private set; }
        public Version NewVersion { get; private set; }
        public Version MinimumVersion { get; private set; }
    }
}
