/*
 * Progress arguments for firmware upgrades, adding a text description to the percentage and user
 * state carried by ProgressChangedEventArgs.
 */
namespace BriteMex.Drivers
{
    using Diagnostics;
using System;
using System.ComponentModel;
    
    /// <summary>
    /// Specifies information about an Upgrade and its progress.
    /// </summary>
    public class UpgradeProgressChangedEventArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// Set once in the constructor and returned as-is by Description; it is not checked, so it
        /// may be null.
        /// </summary>
        readonly String description;

        public UpgradeProgressChangedEventArgs(
            int progressPercentage,
            object userState, String description) : base(progressPercentage, userState)
        {
            this.description = description;
        }

        public String Description
        {
            get { return description; }
        }
    }
}
