using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Logic {
    /// <summary>
    /// This interface helps detecting connected devices.
    /// Implement for USB-COM, USB-HID, HID-Remote and Parallel port.
    /// </summary>
    public interface IDeviceScan {
        /// <summary>
        /// Synchronous scan that returns the devices it found.
        /// </summary>
        object[] Scan();
        void ScanAsync();
        void ScanAsyncCancel();
        /// <summary>
        /// Returns demo devices that are not in the given known list.
        /// </summary>
        IEnumerable<DeviceOptions> GetMissingDemoDevices(DeviceList knownDevices);
        /// <summary>
        /// If set to false the method will return after
        /// it has found the first device.
        /// </summary>
        bool FindAll { get; set; }

        bool IsBusy { get; }

        /// <summary>
        /// Happens after the scan method has completed. This happens only once as long
        /// as the background thread is running. The scan() method can be called
        /// several times in the worker thread.
        /// </summary>
        event EventHandler<ScanAsyncCompletedEventArgs> ScanCompleted;

        /// <summary>
        /// Reports scan progress while the asynchronous scan runs.
        /// </summary>
        event ProgressChangedEventHandler ScanProgressChanged;
    }
}
