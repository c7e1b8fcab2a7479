/*
 * Adapts an IUpgradeFirmware driver object to IFirmware. IsBusy and DisplayName pass straight
 * through to the driver. Upgrade and UpgradeAsync first subscribe to the driver's progress and
 * completion events through an EventContainer. They translate those driver events into this
 * class's own UpgradeProgressChanged and UpgradeCompleted events, which are raised through the
 * Synchronizer singleton. The subscriptions are shared state: the synchronous path drops them when
 * its call returns or throws, and the asynchronous path drops them when the completion callback
 * arrives.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using BriteMex.Drivers;
using BriteMex.Utility;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Aud.Logic
{
    internal sealed class Firmware : IFirmware
    {
        readonly IUpgradeFirmware firmware;
        /// <summary>
        /// Tracks the driver event subscriptions made for the current upgrade so RemoveAll can
        /// detach all of them at once.
        /// </summary>
        readonly EventContainer events = new EventContainer();

        /// <summary>
        /// Constructs an object <see cref="BriteMex.Plugin.Aud.Logic"/> class.
        ///  </summary>
        public Firmware(IUpgradeFirmware firmware)
        {
            this.firmware = firmware;
        }

        /// <summary>
        /// Returns if the firmware is busy.
        ///  </summary>
        public bool IsBusy
        {
            get { return firmware.IsBusy; }
        }

        /// <summary>
        /// Returns a user friendly display name.
        ///  </summary>
        public string DisplayName
        {
            get { return firmware.DisplayName; }
        }

        /// <summary>
        /// Subscribes before starting so early progress is not missed. The finally block detaches
        /// the handlers whether the driver call returns or throws, so repeated calls do not stack
        /// duplicate subscriptions.
        /// </summary>
        public void Upgrade()
        {
            events.Add(firmware, "UpgradeProgressChanged",
                new EventHandler<BriteMex.Drivers.UpgradeProgressChangedEventArgs>(firmware_UpgradeProgressChanged));
            events.Add(firmware, "UpgradeCompleted", new EventHandler<AsyncCompletedEventArgs>(firmware_UpgradeCompleted));
            try
            {
                firmware.Upgrade();
            }
            finally
            {
                events.RemoveAll();
            }
        }

        void firmware_UpgradeProgressChanged(object sender, BriteMex.Drivers.UpgradeProgressChangedEventArgs e)
        {
            OnUpgradeProgressChanged(e.ProgressPercentage, e.Description);
        }

        /// <summary>
        /// Unlike Upgrade, the subscriptions stay in place after this returns. They are removed
        /// only in OnUpgradeCompleted, so the driver's completion event must fire to detach them.
        /// </summary>
        public void UpgradeAsync()
        {
            events.Add(firmware, "UpgradeProgressChanged",
                new EventHandler<BriteMex.Drivers.UpgradeProgressChangedEventArgs>(firmware_UpgradeProgressChanged));
            events.Add(firmware, "UpgradeCompleted", new EventHandler<AsyncCompletedEventArgs>(firmware_UpgradeCompleted));
            firmware.UpgradeAsync();
        }

        void firmware_UpgradeCompleted(object sender, AsyncCompletedEventArgs e)
        {
            OnUpgradeCompleted(e.Cancelled, e.Error);
        }

        [DebuggerStepThrough]
        void OnUpgradeCompleted(bool cancelled, Exception error)
        {
            OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name);
            // Detaches the driver handlers before raising the event, which ends the asynchronous
            // path's subscriptions; on the synchronous path, Upgrade's finally calls RemoveAll
            // again afterwards.
            events.RemoveAll();
            // Copying the delegate to a local keeps the null check and the call on the same value,
            // even if a subscriber detaches before the marshalled callback runs.
            var handler = UpgradeCompleted;
            if (handler != null)
            {
                                Synchronizer.GetInstance().Synchronize(e =>
                                                                            {
                                                                                if (handler != null)
                                                                                    handler(this,
                                                                                        new AsyncCompletedEventArgs(error,
                                                                                            cancelled, null));
                                                                            });
            }
        }

        /// <summary>
        /// Occurs when the operation has completed.
        ///  </summary>
        public event EventHandler<AsyncCompletedEventArgs> UpgradeCompleted;

        [DebuggerStepThrough]
        void OnUpgradeProgressChanged(int progressPercentage, string description)
        {
            OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name);
            var handler = UpgradeProgressChanged;
            if (handler != null)
            {
                                // Progress goes through Synchronizer's Invoke, while completion
                                // uses Synchronize. The percentage and description are copied into
                                // this class's args type with a null user state.
                                Synchronizer.GetInstance().Invoke(() =>
                                                                       {
                                                                           if (handler != null)
                                                                               handler(this,
                                                                                   new UpgradeProgressChangedEventArgs(
                                                                                       progressPercentage, null, description));
                                                                       });
            }
        }

        /// <summary>
        /// The eventhandler that subscribes to events whenever this changes.
        ///  </summary>
        public event EventHandler<UpgradeProgressChangedEventArgs> UpgradeProgressChanged;
    }
}
