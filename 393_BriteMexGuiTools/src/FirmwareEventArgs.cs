using System;

namespace BriteMex.GuiTools
{
    /// <summary>
    /// A device has firmware older than the one shipped with the program.
    /// </summary>
    public class NewFWAvailableCommonEventArgs : EventArgs
    {
        public NewFWAvailableCommonEventArgs(string currentVersion, string minimumVersion, string newVersion)
        {
            CurrentVersion = currentVersion;
            MinimumVersion = minimumVersion;
            NewVersion = newVersion;
        }

        /// <summary>The firmware in the device.</summary>
        public string CurrentVersion { get; private set; }

        /// <summary>The oldest firmware the program works with; null when any works.</summary>
        public string MinimumVersion { get; private set; }

        /// <summary>The firmware shipped with the program.</summary>
        public string NewVersion { get; private set; }
    }

    /// <summary>
    /// Progress of a firmware upgrade: step of totalSteps.
    /// </summary>
    public class UpgradeFirmwareProgressEventArgs : EventArgs
    {
        public UpgradeFirmwareProgressEventArgs(int step, int totalSteps, string description)
        {
            Step = step;
            TotalSteps = totalSteps;
            Description = description;
        }

        public int Step { get; private set; }

        public int TotalSteps { get; private set; }

        public string Description { get; private set; }
    }
}
