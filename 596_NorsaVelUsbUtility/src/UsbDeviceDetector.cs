using System;
using System.Linq;
using System.Threading;

namespace NorsaVel.UsbUtility
{
    /// <summary>
    /// Watches whether a USB device of the given vendor and product id is plugged in, checking once
    /// a second, and tells when that changes.
    /// </summary>
    public sealed class UsbDeviceDetector : IDisposable
    {
        private const int PollInterval = 1000;

        private readonly int vid;
        private readonly int pid;
        private readonly SynchronizationContext synchronizationContext;
        private readonly Timer timer;
        private readonly object sync = new object();
        private bool disposed;

        /// <param name="useSynchronizationContext">Whether ConnectedChanged is raised through the
        /// synchronization context of the creating thread (e.g. the UI thread) rather than on the
        /// detector's own thread.</param>
        public UsbDeviceDetector(int vid, int pid, bool useSynchronizationContext = true)
        {
            this.vid = vid;
            this.pid = pid;
            if (useSynchronizationContext)
                synchronizationContext = SynchronizationContext.Current;
            timer = new Timer(Check, null, 0, PollInterval);
        }

        /// <summary>
        /// Raised with the new state when the device is plugged in or removed.
        /// </summary>
        public event Action<bool> ConnectedChanged;

        public bool Connected { get; private set; }

        /// <summary>
        /// True once the first check has been made, so Connected tells the truth.
        /// </summary>
        public bool IsInitialized { get; private set; }

        public void Dispose()
        {
            lock (sync)
            {
                disposed = true;
                timer.Dispose();
            }
        }

        private void Check(object state)
        {
            bool connected = UsbUtility.GetUsbDeviceHwInfoList().Any(device => device.UsbVidPid.Item1 == vid && device.UsbVidPid.Item2 == pid);
            bool changed;
            lock (sync)
            {
                if (disposed)
                    return;
                changed = IsInitialized && connected != Connected;
                Connected = connected;
                IsInitialized = true;
            }
            if (!changed || ConnectedChanged == null)
                return;
            if (synchronizationContext != null)
                synchronizationContext.Post(x => ConnectedChanged?.Invoke((bool)x), connected);
            else
                ConnectedChanged(connected);
        }
    }
}
