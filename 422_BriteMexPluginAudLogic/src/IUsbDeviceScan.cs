using System;

namespace BriteMex.Plugin.Aud.Logic {
    /// <summary>
    /// This interface handles USB devices.
    /// Meaning: additional devices like ACPs, KeyPads or Aurical.
    /// </summary>
    public interface IUsbDeviceScan {
        void ScanAsync();
        void ScanAsyncCancel();

        /// <summary>
        /// Call StopDeviceDetector to end detection started here.
        /// </summary>
        void InitializeDeviceDetector();
        void StopDeviceDetector();

        void UpdateAudiometerStatus();

        bool IsBusy { get; }

        /// <summary>
        /// Happens after the scan method has completed. This happens only once as long
        /// as the background thread is running. The scan() method can be called
        /// several times in the worker thread.
        /// </summary>
        event EventHandler<ScanAsyncCompletedEventArgs> ScanCompleted;

        /// <summary>
        /// The event payload is untyped; handlers must cast the value.
        /// </summary>
        event EventHandler<object> DeviceDetectedEvent;
    }
}
