/*
 * Immutable payload for NewFWAvailableEventHandler holding three firmware version strings: the
 * device's current version, the required version and the version found on disk.
 */
using System;

namespace BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager
{
    public class NewFWAvailableEventArgs : EventArgs
    {
        private readonly string currentVersion;
        private readonly string requiredVersion;
        private readonly string versionOnDisk;

        /// <summary>
        /// Values are stored unchecked, so any may be null; all three are strings, so swapping
        /// arguments still compiles and only the order here keeps them apart.
        /// </summary>
        public NewFWAvailableEventArgs(string currentVersion, string requiredVersion, string versionOnDisk)
        {
            this.currentVersion = currentVersion;
            this.requiredVersion = requiredVersion;
            this.versionOnDisk = versionOnDisk;
        }

        public string CurrentVersion
        {
            get { return currentVersion; }
        }

        public string RequiredVersion
        {
            get { return requiredVersion; }
        }

        public string VersionOnDisk
        {
            get { return versionOnDisk; }
        }
    }
}
