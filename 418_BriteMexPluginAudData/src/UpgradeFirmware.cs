/*
 * Runs a firmware upgrade over a port: it subscribes to the port's data-ready event, sends reset
 * commands, waits for the device's replies, streams the firmware file's lines and then waits for a
 * restart. ReceiveData runs on each callback, collects ASCII text and signals two shared events.
 * bootloaderStarted is set on '>' or 'NAK', and mainprogramRestarted on 'INF' or 'NAK'; both error
 * markers also set initBootloaderError. IsBootloaderRunning and Upgrade reset the events and the
 * flag before each command and then block on them with timeouts. UpgradeAsync runs Upgrade on its
 * own thread and reports the outcome through UpgradeCompleted.
 */
using System;
using System.IO.Ports;
using System.Text;
using BriteMex.Diagnostics;
using BriteMex.Drivers;
using System.Threading;
using System.ComponentModel;
using System.Reflection;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;

namespace BriteMex.Plugin.Aud.Data
{
    class UpgradeFirmware : IUpgradeFirmware
    {
        private string firmwareFilePath;
        /// <summary>
        /// Holds received text across callbacks until a marker is found. Its initial capacity is
        /// charsInBuffer characters.
        /// </summary>
        StringBuilder stringBuilder = new StringBuilder(charsInBuffer);
        private IAudPort<SerialPortOptions> port;
        private ManualResetEvent bootloaderStarted;
        private ManualResetEvent mainprogramRestarted;
        /// <summary>
        /// Set by ReceiveData on 'INF' or 'NAK'. Waiters check it after an event fires, to tell an
        /// error reply from a real prompt.
        /// </summary>
        private bool initBootloaderError;
        private const int charsInBuffer = 100;
        /// <summary>
        /// Non-null while an asynchronous upgrade runs. IsBusy reads it.
        /// </summary>
        private Thread asyncUpgradeThread;

        public UpgradeFirmware(string firmwareFilePath, IAudPort<SerialPortOptions> port)
        {
            this.firmwareFilePath = firmwareFilePath;
            this.port = port;
            bootloaderStarted = new ManualResetEvent(false);
            mainprogramRestarted = new ManualResetEvent(false);
        }

        void port_DataReady(object sender, EventArgs e)
        {
            ReceiveData(port.BaseStream);
        }

        public string FirmwareFilePath
        {
           get { return firmwareFilePath; }

           set { firmwareFilePath = value; }
        }

        public bool IsBusy
        {
            get { return asyncUpgradeThread != null; }
        }

        public string DisplayName
        {
            get { return port.Options.DisplayName; }
        }

        /// <summary>
        /// Drains the stream in chunks of at most charsInBuffer bytes and tests the whole
        /// accumulated text for markers after every chunk. The loop ends only when rxStream.Length
        /// is zero.
        /// </summary>
        private void ReceiveData(System.IO.Stream rxStream)
        {
            System.Text.Encoding encoding = System.Text.Encoding.ASCII;

            int characterLength = encoding.GetByteCount("\0");         // Variable character length encodings will give wrong results!!
            int maxReadLength = charsInBuffer * characterLength;
            byte[] buffer = new byte[maxReadLength];

            while (rxStream.Length > 0)
            {
                // Rounds the available byte count down to whole characters. With ASCII the length
                // is 1, so 250 pending bytes give 250, which the cap below cuts to 100.
                int readLength = (int)(rxStream.Length - (rxStream.Length % characterLength));

                if (readLength > maxReadLength)
                {
                    readLength = maxReadLength;
                }

                int charCount = rxStream.Read(buffer, 0, readLength);

                string s = encoding.GetString(buffer, 0, charCount);
                OdsTrace.Instance.WriteVerbose("Received: '" + s + "'");
                stringBuilder.Append(s);

                // A '>' clears the buffer before the later checks run, so they see empty text. For
                // example, a chunk "NAK>" only signals the prompt, and the NAK is lost.
                if (stringBuilder.ToString().Contains(">"))
                {
                    stringBuilder.Remove(0, stringBuilder.Length);

                    OdsTrace.Instance.WriteVerbose("Bootloader started");
                    bootloaderStarted.Set();
                }
                if (stringBuilder.ToString().Contains("INF"))
                {
                    initBootloaderError = true;
                    stringBuilder.Remove(0, stringBuilder.Length);
                    // WaitOne(0) tests the event without blocking, so it is set only if it is not
                    // set already.
                    if (!mainprogramRestarted.WaitOne(0, false))
                    {
                        OdsTrace.Instance.WriteVerbose("Main program restarted");
                        mainprogramRestarted.Set();
                    }
                }
                // Sets both events so that any waiter wakes at once and then sees
                // initBootloaderError.
                if (stringBuilder.ToString().Contains("NAK"))
                {
                    stringBuilder.Remove(0, stringBuilder.Length);
                    initBootloaderError = true;
                    mainprogramRestarted.Set();
                    bootloaderStarted.Set();
                }
            }
        }

        /// <summary>
        /// Probes twice with the same command, each time waiting up to 400 ms for '&gt;'. It
        /// returns true only if both probes get the prompt with no error marker. A first success
        /// followed by a failure is logged as a reboot.
        /// </summary>
        internal bool IsBootloaderRunning()
        {
            port.ContextEvents.DataReady += port_DataReady;

            bootloaderStarted.Reset();
            initBootloaderError = false;

            // The count 7 is the ASCII byte length of the command.
            port.BaseStream.Write(System.Text.Encoding.ASCII.GetBytes("ERR0;R;"), 0, 7);
            bool bootloaderRunning = bootloaderStarted.WaitOne(400, false);
            if (initBootloaderError)
            {
                bootloaderRunning = false;
            }

            if (bootloaderRunning)
            {
                bootloaderStarted.Reset();
                port.BaseStream.Write(System.Text.Encoding.ASCII.GetBytes("ERR0;R;"), 0, 7);
                bootloaderRunning = bootloaderStarted.WaitOne(400, false);
                if (initBootloaderError)
                {
                    bootloaderRunning = false;
                }

                if (bootloaderRunning)
                {
                    OdsTrace.Instance.WriteWarning("Bootloader is running");
                }
                else
                {
                    OdsTrace.Instance.WriteWarning("Bootloader is not running but device just rebooted");
                }
            }
            port.ContextEvents.DataReady -= port_DataReady;

            return bootloaderRunning;
        }

        /// <summary>
        /// Blocks through the whole sequence and throws DeviceException if the bootloader prompt
        /// never comes or an error marker arrives. Progress starts at 0, rises to at most 75 while
        /// lines are sent, climbs by one per restart timeout up to 98, then goes to 99 and 100.
        /// </summary>
        public void Upgrade()
        {
            OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name);
            int progressPercentage = 0;
            try
            {
                OnUpgradeProgressChanged(new UpgradeProgressChangedEventArgs(progressPercentage, null, Resources.ResettingDevice));

                port.ContextEvents.DataReady += port_DataReady;

                bootloaderStarted.Reset();

                if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
                {
                    OdsTrace.Instance.WriteVerbose("Resetting device");
                }

                initBootloaderError = false;
                // A lone 'R' gets '>' within 300 ms only if the bootloader is already active.
                // Otherwise the reset command below gives the device up to 10 s to show the
                // prompt.
                port.BaseStream.Write(System.Text.Encoding.ASCII.GetBytes("R"), 0, 1);
                if (bootloaderStarted.WaitOne(300, false))
                {
                    OdsTrace.Instance.WriteWarning("We are in bootloader already!");
                }
                else
                {
                    port.BaseStream.Write(System.Text.Encoding.ASCII.GetBytes("EM2;RES;"), 0, 8);
                    if (!bootloaderStarted.WaitOne(10000, false))
                    {
                        throw new DeviceException(DeviceErrors.NotInBootloader);
                    }
                    // An error marker also sets bootloaderStarted, so the wait alone cannot prove
                    // a prompt arrived.
                    if (initBootloaderError) throw new DeviceException(DeviceErrors.NotInBootloader);
                }

                // After this byte, the method waits up to 2 s for another prompt but ignores the
                // result, so the download starts either way.
                port.BaseStream.WriteByte(0x06);
                OdsTrace.Instance.WriteVerbose("Prepare firmware download");

                bootloaderStarted.Reset();
                bootloaderStarted.WaitOne(2000, false);

                FirmwareFile firmwareFile = new FirmwareFile(firmwareFilePath);
                {
                    for (int i = 0; i < firmwareFile.DataLines.Count; i++)
                    {
                        // Checked before each line, so an error marker seen by ReceiveData stops
                        // the download partway.
                        if (initBootloaderError) throw new DeviceException(DeviceErrors.NotInBootloader);
                        port.BaseStream.Write(System.Text.Encoding.ASCII.GetBytes(firmwareFile.DataLines[i]), 0, firmwareFile.DataLines[i].Length);
                        // Reports only when the integer percentage rises. For example, with 200
                        // lines and i = 100, the value is 75*100/200 = 37.
                        if (progressPercentage < ((75 * i) / firmwareFile.DataLines.Count))
                        {
                            progressPercentage = (75 * i) / firmwareFile.DataLines.Count;
                            OnUpgradeProgressChanged(new UpgradeProgressChangedEventArgs(progressPercentage, null, Resources.SendingFirmware));
                        }
                    }
                }

                //Wait for the bootloader to restart the microcontroller
                mainprogramRestarted.Reset();
                // The pre-decrement allows at most 50 waits of 1.6 s (80 s). The loop body runs at
                // most 49 times, adding one percent each time, capped at 98.
                int progressWatchdog = 50;
                while (!mainprogramRestarted.WaitOne(1600, false) && (--progressWatchdog > 0))
                {
                    progressPercentage++;
                    if (progressPercentage > 98)
                        progressPercentage = 98;
                    OnUpgradeProgressChanged(new UpgradeProgressChangedEventArgs(progressPercentage, null, Resources.BurningFlash));
                }
                progressPercentage = 99;
                OnUpgradeProgressChanged(new UpgradeProgressChangedEventArgs(progressPercentage, null, Resources.ResettingDevice));
                // The counter reaches 0 only if every wait timed out, because && skips the
                // decrement once a restart is seen. A timeout is only logged, and the method still
                // completes normally.
                if (progressWatchdog <= 0)
                {
                    OdsTrace.Instance.WriteError("Reboot timeout");
                }

                // A fresh event that is never set makes this a fixed 5 s pause before the handler
                // is detached.
                new ManualResetEvent(false).WaitOne(5 * 1000, false);
                port.ContextEvents.DataReady -= port_DataReady;

                OnUpgradeProgressChanged(new UpgradeProgressChangedEventArgs(progressPercentage, null, Resources.Connecting));
                progressPercentage = 100;
                OnUpgradeProgressChanged(new UpgradeProgressChangedEventArgs(progressPercentage, null, Resources.Connecting));

                OnUpgradeProgressChanged(new UpgradeProgressChangedEventArgs(progressPercentage, null, Resources.Done));

            }
            catch (Exception)
            {
                // Detaches the handler on failure. The bare throw keeps the original stack trace.
                port.ContextEvents.DataReady -= port_DataReady;
                throw;
            }
        }

        public void UpgradeAsync()
        {
            OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name);
            // Rejects a second start while asyncUpgradeThread is still assigned.
            if (IsBusy)
            {
                throw new InvalidOperationException(DeviceErrors.UpgradingInProgress);
            }

            asyncUpgradeThread = new Thread(InternalUpgradeAsync);
            asyncUpgradeThread.Name = "FirmwareUpgrade";
            asyncUpgradeThread.Start();
        }

        /// <summary>
        /// Passes any exception from Upgrade into AsyncCompletedEventArgs, never marked cancelled.
        /// The thread field is cleared only after the handlers return, so IsBusy is still true
        /// inside UpgradeCompleted.
        /// </summary>
        private void InternalUpgradeAsync()
        {
            Exception exception = null;
            try
            {
                Upgrade();
            }
            catch (Exception e)
            {
                exception = e;
            }
            OnUpgradeCompleted(new AsyncCompletedEventArgs(exception, false, null));
            asyncUpgradeThread = null;
        }

        /// <summary>
        /// Handlers run on the caller's thread, which is the worker thread when the upgrade was
        /// started by UpgradeAsync.
        /// </summary>
        protected void OnUpgradeCompleted(AsyncCompletedEventArgs e)
        {
            if (UpgradeCompleted != null) UpgradeCompleted(this, e);
        }
        public event System.EventHandler<AsyncCompletedEventArgs> UpgradeCompleted;

        /// <summary>
        /// Raised synchronously from inside Upgrade, so slow handlers delay sending the firmware
        /// lines.
        /// </summary>
        protected void OnUpgradeProgressChanged(UpgradeProgressChangedEventArgs e)
        {
            if (UpgradeProgressChanged != null) UpgradeProgressChanged(this, e);
        }
        public event System.EventHandler<UpgradeProgressChangedEventArgs> UpgradeProgressChanged;

    }
}
