using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using BriteMex.Diagnostics;

namespace BriteMex.Drivers
{
    /// <summary>
    /// The USB port of the audiometer family through the SiUSBXpress driver (SLUSBXpressDLL). The
    /// device is found by its product id and, when the options name one, its serial number;
    /// received bytes are polled into a buffer that BaseStream reads, and ContextEvents tells the
    /// driver that owns the port (Context) about data, errors and connection changes.
    /// </summary>
    public class SilabsPort : IAudPort<SilabsPortOptions>
    {
        private const int PollInterval = 10;
        private const int ReadTimeout = 500;
        private const int WriteTimeout = 500;

        private readonly SLUSBXpressDLL usb = new SLUSBXpressDLL();
        private readonly object usbLock = new object();
        private readonly EventSet contextEvents = new EventSet();
        private readonly PortStream stream;
        private SilabsPortOptions options;
        private readonly string displayName;
        private Thread pollThread;
        private volatile bool polling;
        private volatile bool cancelConnect;
        private volatile bool busy;
        private bool disposed;

        public SilabsPort()
            : this(0, null)
        {
        }

        public SilabsPort(int productId, string displayName)
        {
            this.displayName = displayName;
            options = new SilabsPortOptions(displayName, 0, productId, 0);
            stream = new PortStream(this);
        }

        public object Context { get; set; }

        public EventSet ContextEvents
        {
            get { return contextEvents; }
        }

        public SilabsPortOptions Options
        {
            get { return options; }
        }

        public void SetOptionsWithCasting(object options)
        {
            this.options = (SilabsPortOptions)options;
        }

        public Stream BaseStream
        {
            get { return stream; }
        }

        public bool IsBusy
        {
            get { return busy; }
        }

        public bool IgnoreConnectErrors { get; set; }

        /// <summary>
        /// Set when ReopenPort opened the device again; the driver clears it once it has
        /// reconnected.
        /// </summary>
        public bool PortReopened { get; set; }

        public bool Connected
        {
            get { return usb.Connected(); }
        }

        /// <summary>
        /// One options object for each device of this port's product id.
        /// </summary>
        public object[] GetScanOptions(object portOptions)
        {
            return GetScanOptions(portOptions, null);
        }

        public object[] GetScanOptions(object portOptions, List<string> excludeDrivers)
        {
            var found = new List<object>();
            int productId = ((SilabsPortOptions)portOptions).ProductId;
            if (excludeDrivers != null && displayName != null && excludeDrivers.Contains(displayName))
                return found.ToArray();
            int index = 0;
            foreach (int device in FindDevices(productId))
            {
                found.Add(new SilabsPortOptions(displayName, ReadSerialNumber(device), productId, index++));
            }
            return found.ToArray();
        }

        public void Connect()
        {
            Connect(options);
        }

        public void Connect(object options)
        {
            this.options = (SilabsPortOptions)options;
            Open();
            contextEvents.SendConnectedChanged();
        }

        /// <summary>
        /// Connects without reporting a failure: Connected tells whether it worked.
        /// </summary>
        public void ConnectSilent()
        {
            try
            {
                Connect();
            }
            catch (Exception ex)
            {
                OdsTrace.Instance.WriteVerbose("SilabsPort.ConnectSilent: " + ex.Message);
            }
        }

        public void ConnectAsync()
        {
            ConnectAsync(IgnoreConnectErrors);
        }

        public void ConnectAsyncSilent()
        {
            ConnectAsync(true);
        }

        private void ConnectAsync(bool silent)
        {
            busy = true;
            cancelConnect = false;
            ThreadPool.QueueUserWorkItem(state =>
            {
                Exception error = null;
                try
                {
                    Open();
                }
                catch (Exception ex)
                {
                    error = ex;
                    if (!silent)
                        OdsTrace.Instance.WriteError("SilabsPort.ConnectAsync: " + ex.Message);
                }
                bool cancelled = cancelConnect;
                if (cancelled && error == null)
                    Close();
                busy = false;
                if (error == null && !cancelled)
                    contextEvents.SendConnectedChanged();
                contextEvents.SendConnectCompleted(new AsyncCompletedEventArgs(error, cancelled, null));
            });
        }

        public void ConnectAsyncCancel()
        {
            cancelConnect = true;
        }

        public void Disconnect()
        {
            if (!Connected)
                return;
            Close();
            contextEvents.SendConnectedChanged();
        }

        /// <summary>
        /// Closes the device and opens it again, for a device that stopped answering.
        /// </summary>
        public void ReopenPort()
        {
            Close();
            Open();
            PortReopened = true;
        }

        /// <summary>
        /// Drops what the device sent and what waits to be sent.
        /// </summary>
        public void Flush()
        {
            lock (usbLock)
            {
                if (usb.Connected())
                    usb.SI_FlushBuffers(1, 1);
            }
            stream.Clear();
        }

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            Close();
        }

        private void Open()
        {
            if (Connected)
                return;
            int device = -1;
            int index = 0;
            foreach (int candidate in FindDevices(options.ProductId))
            {
                if (options.SerialNumber != 0 ? ReadSerialNumber(candidate) == options.SerialNumber : index == options.DeviceIndex)
                {
                    device = candidate;
                    break;
                }
                index++;
            }
            if (device < 0)
                throw new DeviceException(string.Format(CultureInfo.InvariantCulture, "No USB device with product id 0x{0:X} found", options.ProductId));

            long serialNumber = ReadSerialNumber(device);
            lock (usbLock)
            {
                Check(usb.SI_Open(device), "SI_Open");
                SLUSBXpressDLL.SI_SetTimeouts(ReadTimeout, WriteTimeout);
                usb.SI_FlushBuffers(1, 1);
            }
            options.SerialNumber = serialNumber;
            stream.Clear();
            polling = true;
            pollThread = new Thread(Poll) { IsBackground = true, Name = "SilabsPort " + displayName };
            pollThread.Start();
        }

        private void Close()
        {
            polling = false;
            if (pollThread != null && pollThread != Thread.CurrentThread)
                pollThread.Join(1000);
            pollThread = null;
            lock (usbLock)
            {
                usb.SI_Close();
            }
        }

        /// <summary>
        /// Moves what the device sent into the stream buffer and signals DataReady; a failing read
        /// closes the port and is reported as a port error.
        /// </summary>
        private void Poll()
        {
            byte[] buffer = new byte[SLUSBXpressDLL.SI_MAX_READ_SIZE];
            while (polling)
            {
                try
                {
                    int count = 0;
                    lock (usbLock)
                    {
                        uint queued = 0, queueStatus = 0;
                        Check(usb.SI_CheckRXQueue(ref queued, ref queueStatus), "SI_CheckRXQueue");
                        if (queued > 0)
                            Check(usb.SI_Read(buffer, (int)Math.Min(queued, (uint)buffer.Length), ref count), "SI_Read");
                    }
                    if (count > 0)
                    {
                        stream.Append(buffer, count);
                        contextEvents.SendDataReady();
                    }
                    else
                    {
                        Thread.Sleep(PollInterval);
                    }
                }
                catch (Exception ex)
                {
                    if (!polling)
                        return;
                    polling = false;
                    lock (usbLock)
                    {
                        usb.SI_Close();
                    }
                    contextEvents.SendPortError(new ThreadExceptionEventArgs(ex));
                    contextEvents.SendConnectedChanged();
                    return;
                }
            }
        }

        private void Write(byte[] buffer, int offset, int count)
        {
            byte[] data = new byte[count];
            Array.Copy(buffer, offset, data, 0, count);
            lock (usbLock)
            {
                int written = 0;
                Check(usb.SI_Write(data, count, ref written, IntPtr.Zero), "SI_Write");
                if (written != count)
                    throw new IOException(string.Format(CultureInfo.InvariantCulture, "SI_Write wrote {0} of {1} bytes", written, count));
            }
        }

        private static IEnumerable<int> FindDevices(int productId)
        {
            int numberOfDevices = 0;
            SLUSBXpressDLL.SI_GetNumDevices(ref numberOfDevices);
            for (int device = 0; device < numberOfDevices; device++)
            {
                string pid = ReadProductString(device, (int)SLUSBXpressDLL.ReturnCode.SI_RETURN_PID);
                int value;
                if (int.TryParse(pid, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value) && value == productId)
                    yield return device;
            }
        }

        private static long ReadSerialNumber(int device)
        {
            long serialNumber;
            long.TryParse(ReadProductString(device, SLUSBXpressDLL.SI_RETURN_SERIAL_NUMBER), NumberStyles.Integer, CultureInfo.InvariantCulture, out serialNumber);
            return serialNumber;
        }

        private static string ReadProductString(int device, int flags)
        {
            var text = new StringBuilder(SLUSBXpressDLL.SI_MAX_DEVICE_STRLEN);
            if (SLUSBXpressDLL.SI_GetProductString(device, text, flags) != (int)SLUSBXpressDLL.ReturnCode.SI_SUCCESS)
                return string.Empty;
            return text.ToString().Trim();
        }

        private static void Check(SLUSBXpressDLL.ReturnCode code, string call)
        {
            if (code != SLUSBXpressDLL.ReturnCode.SI_SUCCESS)
                throw new IOException(call + " failed: " + code);
        }

        /// <summary>
        /// What BaseStream reads: Length is the number of received bytes not read yet.
        /// </summary>
        private sealed class PortStream : Stream
        {
            private readonly SilabsPort port;
            private readonly Queue<byte> received = new Queue<byte>();

            public PortStream(SilabsPort port)
            {
                this.port = port;
            }

            internal void Append(byte[] buffer, int count)
            {
                lock (received)
                {
                    for (int i = 0; i < count; i++)
                        received.Enqueue(buffer[i]);
                }
            }

            internal void Clear()
            {
                lock (received)
                {
                    received.Clear();
                }
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                lock (received)
                {
                    int read = 0;
                    while (read < count && received.Count > 0)
                        buffer[offset + read++] = received.Dequeue();
                    return read;
                }
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                port.Write(buffer, offset, count);
            }

            public override long Length
            {
                get
                {
                    lock (received)
                    {
                        return received.Count;
                    }
                }
            }

            public override bool CanRead
            {
                get { return true; }
            }

            public override bool CanSeek
            {
                get { return false; }
            }

            public override bool CanWrite
            {
                get { return true; }
            }

            public override long Position
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            public override void Flush()
            {
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                throw new NotSupportedException();
            }

            public override void SetLength(long value)
            {
                throw new NotSupportedException();
            }
        }
    }
}
