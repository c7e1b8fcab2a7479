/*
 * Wraps one System.IO.Ports.SerialPort opened from the current SerialPortOptions and turns its
 * events into calls on a shared EventSet. Incoming data raises DataReady, line errors raise
 * PortError wrapped in an IOException, and opening or closing raises ConnectedChanged. Connect
 * opens the port on the caller's thread. ConnectAsync opens it on a thread-pool thread and reports
 * through ConnectCompleted, checking a cancel flag once the open returns. Connected needs a
 * non-null port field that is open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using BriteMex.Diagnostics;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data.Serial
{
    /// <summary>
    /// The serial (COM) port the Itera/Xeta audiometer is connected to, over
    /// System.IO.Ports.SerialPort: received data is announced through ContextEvents.DataReady and
    /// read from BaseStream by the driver's receive buffer.
    /// </summary>
    internal sealed class SerialPort : IAudPort<SerialPortOptions>
    {
        private readonly EventSet contextEvents = new EventSet();
        private SerialPortOptions options = new SerialPortOptions();
        private System.IO.Ports.SerialPort port;
        /// <summary>
        /// Both flags are volatile because the thread-pool worker and the caller's thread each
        /// write one and read the other.
        /// </summary>
        private volatile bool busy;
        private volatile bool cancelConnect;

        public object Context { get; set; }

        public EventSet ContextEvents
        {
            get { return contextEvents; }
        }

        public SerialPortOptions Options
        {
            get { return options; }
        }

        public void SetOptionsWithCasting(object options)
        {
            // Casts without checking, so an object of another type throws InvalidCastException. An
            // open port is not reopened; the new options apply at the next connect.
            this.options = (SerialPortOptions)options;
        }

        public Stream BaseStream
        {
            get { return port == null ? null : port.BaseStream; }
        }

        public bool IsBusy
        {
            get { return busy; }
        }

        public bool IgnoreConnectErrors { get; set; }

        public bool Connected
        {
            get { return port != null && port.IsOpen; }
        }

        /// <summary>
        /// One options object for each serial port of the machine, with the settings of the given
        /// options.
        /// </summary>
        public object[] GetScanOptions(object portOptions)
        {
            return GetScanOptions(portOptions, null);
        }

        public object[] GetScanOptions(object portOptions, List<string> excludeDrivers)
        {
            // Each port of the machine gets its own copy of the template with only PortName
            // changed. With no ports, the result is an empty array.
            var template = (SerialPortOptions)portOptions;
            var found = new List<object>();
            foreach (string portName in System.IO.Ports.SerialPort.GetPortNames())
            {
                var scan = new SerialPortOptions(template);
                scan.PortName = portName;
                found.Add(scan);
            }
            return found.ToArray();
        }

        public void Connect()
        {
            Connect(options);
        }

        public void Connect(object options)
        {
            // The options are stored before opening so that Open reads them. If Open throws, the
            // options stay changed and no ConnectedChanged is sent.
            this.options = (SerialPortOptions)options;
            Open();
            contextEvents.SendConnectedChanged();
        }

        public void ConnectAsync()
        {
            // busy is set before queueing, so IsBusy is already true when this method returns.
            // cancelConnect is cleared so that an earlier cancel cannot affect this attempt.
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
                    if (!IgnoreConnectErrors)
                        OdsTrace.Instance.WriteError("SerialPort.ConnectAsync: " + ex.Message);
                }
                // The flag is read once, after Open: a cancel asked for while opening closes the
                // port that was just opened, and a later cancel is ignored. ConnectedChanged goes
                // out only for a successful, uncancelled open, but ConnectCompleted always fires,
                // carrying the error or the cancel mark.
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
            // Connected is read before closing, so ConnectedChanged is sent only when a port was
            // really open; a second Disconnect sends nothing.
            bool wasOpen = Connected;
            Close();
            if (wasOpen)
                contextEvents.SendConnectedChanged();
        }

        public void Dispose()
        {
            Close();
        }

        private void Open()
        {
            // Closing first releases any earlier port, and port is assigned only after Open
            // succeeds, so a failed open leaves Connected false.
            Close();
            var serial = new System.IO.Ports.SerialPort(options.PortName, options.BaudRate, options.Parity, options.DataBits, options.StopBits);
            serial.Handshake = options.Handshake;
            serial.WriteTimeout = options.WriteTimeout;
            // SerialPort raises DataReceived on a thread of its own, so DataReady handlers run
            // there rather than on the caller's thread.
            serial.DataReceived += (sender, e) => contextEvents.SendDataReady();
            serial.ErrorReceived += (sender, e) =>
                contextEvents.SendPortError(new ThreadExceptionEventArgs(new IOException("Serial port error: " + e.EventType)));
            serial.Open();
            port = serial;
        }

        private void Close()
        {
            // The field is cleared before the old port is closed, so Connected and BaseStream
            // report no port from the moment closing starts.
            var serial = port;
            port = null;
            if (serial != null)
            {
                serial.Close();
                serial.Dispose();
            }
        }
    }
}
