/*
 * Reports firmware-upgrade progress as a step number out of a total plus a text description, all
 * fixed at construction.
 */
using System;

namespace BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager
{
    public class UpgradeFirmwareProgressEventArgs : EventArgs
    {
        private readonly int step;
        private readonly int totalSteps;
        private readonly string description;

        /// <summary>
        /// Nothing ties step to totalSteps: step 2 of 5 gives 40% only when a subscriber computes
        /// it, and a stored totalSteps of zero would divide by zero.
        /// </summary>
        public UpgradeFirmwareProgressEventArgs(int step, int totalSteps, string description)
        {
            this.step = step;
            this.totalSteps = totalSteps;
            this.description = description;
        }

        public int Step
        {
            get { return step; }
        }

        public int TotalSteps
        {
            get { return totalSteps; }
        }

        public string Description
        {
            get { return description; }
        }
    }
}
