using System;
using System.ComponentModel;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Logic {
    /// <summary>
    /// Upgrade contract for device firmware, with completion and progress events.
    /// </summary>
    public interface IFirmware {
        /// <summary>
        /// Shows if the device is busy with a previous operation.
        /// </summary>
        bool IsBusy { get; }

        /// <summary>
        /// Common name property.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Asynchronous method. This must fire an Completed event when
        /// finished.
        /// </summary>
        void Upgrade();

        /// <summary>
        /// Raises UpgradeCompleted when finished.
        /// </summary>
        void UpgradeAsync();

        /// <summary>
        /// Happens after upgrade asynchronous method has completed.
        /// </summary>
        event EventHandler<AsyncCompletedEventArgs> UpgradeCompleted;

        /// <summary>
        /// Happens when upgrade operation has changed progress.
        /// </summary>
        event EventHandler<UpgradeProgressChangedEventArgs> UpgradeProgressChanged;

    }
}
