/*
 * Connects to an audiometer over a USB port, brings its firmware and state up to date, and then
 * turns every measurement-settings change into a series of device commands. A token handler parses
 * device replies into a shared-members object, which this class reads as its picture of the
 * device. Events from the token handler, the set-measurement-settings command and the
 * sound-control object are turned into this class's public events. Streaming signal types are
 * finished on a background thread that starts sound-card streams and stores a per-channel level
 * offset, so later generator levels include the stream gain. Handlers are attached in
 * CreateReceiveBuffer and the port-connect path, and detached in DisposeReceiveBuffer and CleanUp.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using BriteMex.Data;
using BriteMex.Data.Audiogram;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Diagnostics;
using BriteMex.Drivers;
using BriteMex.SoundCardIO;
using BriteMex.SoundUtility;
using Device = BriteMex.Plugin.Device;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Concrete device driver built on AlligatorDeviceBase. The protected constructor lets a
    /// subclass supply its own product id, display name and device type. The virtual members
    /// (SetAudModuleActive, RestartDsp, GetAvailableTransducers, EnableAkrx, AddServices,
    /// RemoveServices, SetLevel, SetSignalOnOff, SetTransducerAndRouting, SetUncorrelatedNoise) are
    /// the points where a subclass can change the connect sequence or the commands sent for a
    /// settings change.
    /// </summary>
    public class AlligatorDevice : AlligatorDeviceBase
    {
        /// <summary>
        /// Backing field for SetMsCommand. The same instance is registered as the
        /// ISetMeasurementSettingsCommand service, and its MeasurementSettingsChanged event drives
        /// setMeasurementSettingsCommand_MeasurementSettingsChanged. Settings sent through the
        /// service therefore come back here to be turned into device commands.
        /// </summary>
        private SetMeasurementSettingsCommand _setMsCommand;

        internal IMeasurementSettings RealDeviceMeasurementSettings;

        /// <summary>
        /// Cleared on every port connect. While it is false, the next settings change is applied
        /// from the full settings instead of the delta, so the device receives every value once
        /// after a reconnect, whatever state it was left in.
        /// </summary>
        private bool _measurementSettingsSyncronized;

        /// <summary>
        /// Compared with Options.ProductId to gate product-specific steps: the hardware-version
        /// check during connect, IsAstera, and the entry returned by GetPortOptions.
        /// </summary>
        public static readonly int Alligator_USB_PID = 0x0015;
        /// <summary>
        /// Created by InitializeSoundControl during a full connect and released by
        /// ReleaseSoundControl on cleanup or dispose. It is null whenever no full connect has
        /// completed, which is why most users check it for null first.
        /// </summary>
        private AudSoundControl _audSoundControl;

        /// <summary>
        /// Reads the VU-event flag, flush interval, retry limit and device timeout from
        /// AlligatorSettings. Builds the token handler and the set-settings command, and points
        /// both firmware paths at files under the executable's directory. Nothing is sent to the
        /// device here; all device traffic starts in Port_ConnectedChanged.
        /// </summary>
        protected AlligatorDevice(int USB_PID, string displayName, SilabsDeviceType audiometer_type)
            : base(USB_PID, displayName, audiometer_type)
        {
            OdsTrace.Instance.WriteVerbose("AlligatorDevice constructor - BEGIN");

            _showVuEvents = AlligatorSettings.Default.ShowVuEvents;
            FlushPortInterval = AlligatorSettings.Default.FlushPortInterval;
            RetryLimit = AlligatorSettings.Default.RetryLimit;

            // Must be assigned before the next two lines, because the typed tokenHandler property
            // casts this base field and SetSharedMembers reads its sharedMembers. The command and
            // the token handler then share one state object, so values the device reports are
            // visible to the command.
            base.tokenHandler = new TokenHandlersAlligator();
            SetMsCommand = new SetMeasurementSettingsCommand();
            SetMsCommand.SetSharedMembers(tokenHandler.sharedMembers);

            // An empty fullDSPPath means no DSP image is available; Port_ConnectedChanged then
            // treats firmware as unavailable and skips the DSP download and the full
            // initialization block. Test_SetDSP_FileName can replace or clear this path.
            fullDSPPath = Path.Combine(EXEdirectoryPath, "Firmware\\t1audB.bin");
            fullSilabsPath = Path.Combine(EXEdirectoryPath, "Firmware\\usb_control.hex");
            deviceTimeout = AlligatorSettings.Default.DeviceTimeout;

            OdsTrace.Instance.WriteVerbose("AlligatorDevice constructor - END");
        }

        /// <summary>
        /// Typed view of the base field, which the constructor sets to a TokenHandlersAlligator.
        /// The cast throws InvalidCastException if the base field is later replaced with a handler
        /// of another type.
        /// </summary>
        internal new TokenHandlersAlligator tokenHandler
        {
            get { return (TokenHandlersAlligator)base.tokenHandler; }
        }

        /// <summary>
        /// Optional on-disk cache of per-socket calibration. When null, calibration is always read
        /// from the device. When set, ReadToneAndSpeechCalibrationFromDisk uses it only if its
        /// audiometer, serial number and the socket's calibration date match the connected device.
        /// </summary>
        public AudiometerCalibrationCache CalibrationDiskCache { get; set; }

        public AlligatorDevice()
            : this(Alligator_USB_PID, "Astera", 0) // setting silabsdevicetype to audiometer to make software functionality tests run
        {
        }

        /// <summary>
        /// The protected setter lets a subclass swap the command. CreateReceiveBuffer and
        /// DisposeReceiveBuffer subscribe and unsubscribe whatever instance is current at that
        /// moment, so a swap between those calls leaves the old instance subscribed.
        /// </summary>
        public SetMeasurementSettingsCommand SetMsCommand
        {
            get { return _setMsCommand; }
            protected set
            {
                _setMsCommand = value;
            }
        }

        /// <summary>
        /// Runs the base setup first, then subscribes to token-handler and set-settings events, and
        /// builds the receive buffer around the token handler. The flags given to ReceiveBuffer are
        /// read only here, so a later change to _showVuEvents (as in Test_SetDSP_FileName) does not
        /// reach an existing buffer. Each subscription has a matching removal in
        /// DisposeReceiveBuffer; a second call without a dispose in between would deliver each
        /// event twice.
        /// </summary>
        protected override void CreateReceiveBuffer()
        {
            base.CreateReceiveBuffer();
            tokenHandler.PatientResponse += tokenHandler_PatientResponse;
            tokenHandler.VuData += tokenHandler_VuData;
            tokenHandler.SettingsChanged += tokenHandler_SettingsChanged;
            tokenHandler.SoundStatusChanged += tokenHandler_SoundStatusChanged;
            SetMsCommand.MeasurementSettingsChanged += setMeasurementSettingsCommand_MeasurementSettingsChanged;
            SetMsCommand.ErrorReceived += setMeasurementSettingsCommand_ErrorReceived;
            _receiveBuffer = new ReceiveBuffer(tokenHandler, _showVuEvents, AlligatorSettings.Default.ShowHeartBeat);
        }

        /// <summary>
        /// Errors from the set-settings command are passed on with the same false flag used by the
        /// other error paths in this class.
        /// </summary>
        private void setMeasurementSettingsCommand_ErrorReceived(object sender, ThreadExceptionEventArgs e)
        {
            OnErrorReceived(e.Exception, false);
        }

        /// <summary>
        /// Returns the receive buffer's last parser-filter reply. CreateReceiveBuffer must have run
        /// first, or _receiveBuffer is null.
        /// </summary>
        public string Get_last_parser_filter_reply()
        {
            return _receiveBuffer.Get_last_parser_filter_reply();
        }

        /// <summary>
        /// Undoes CreateReceiveBuffer: it removes the event subscriptions, runs CleanUp to detach
        /// port handlers and drop the sound control, then releases the firmware-update object and
        /// closes the two wait handles. Each field is set to null after release, so a repeated call
        /// skips the parts already done.
        /// </summary>
        protected override void DisposeReceiveBuffer()
        {
            base.DisposeReceiveBuffer();
            tokenHandler.PatientResponse -= tokenHandler_PatientResponse;
            tokenHandler.VuData -= tokenHandler_VuData;
            tokenHandler.SettingsChanged -= tokenHandler_SettingsChanged;
            tokenHandler.SoundStatusChanged -= tokenHandler_SoundStatusChanged;
            SetMsCommand.MeasurementSettingsChanged -= setMeasurementSettingsCommand_MeasurementSettingsChanged;
            SetMsCommand.ErrorReceived -= setMeasurementSettingsCommand_ErrorReceived;
            // CleanUp detaches the port handlers before the update object and wait handles go away
            // below.
            CleanUp();

            if (Silabs_Update != null)
            {
                Silabs_Update.UpgradeProgressChanged -= upgradeFirmware_UpgradeProgressChanged;
                Silabs_Update = null;
            }
            if (connectionComplete != null)
            {
                connectionComplete.Close();
                connectionComplete = null;
            }
            if (gotReply != null)
            {
                gotReply.Close();
                gotReply = null;
            }
        }

        /// <summary>
        /// Shared teardown for both disconnect and dispose. It detaches port handlers under the
        /// port lock, stops port processing, clears token-handler state, releases the sound
        /// control, marks the device disconnected and stops the heartbeat. After this,
        /// SendHeartBeat is not driven by the timer and the token handler starts empty on the next
        /// connect.
        /// </summary>
        private void CleanUp()
        {
            OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name + "() called.");

            // Locking on the same Port object used when the handlers are attached, and handed to
            // SetMsCommand.thisLock on connect, keeps subscription changes from interleaving with
            // the attach code on another thread.
            lock (Port)
            {
                Port.Context = this;
                Port.ContextEvents.DataReady -= Port_DataReady;
                Port.ContextEvents.PortError -= Port_PortError;
            }
            EnablePortProcessing = false;

            tokenHandler.CleanUp();
            ReleaseSoundControl();
            deviceConnected = false;
            HeartBeatEnabled = false;
        }

        /// <summary>
        /// Test hook. A non-empty name is resolved under the executable directory; an empty name
        /// clears the path, so the next connect downloads no DSP image and skips full
        /// initialization. It also sets RunningTestApplication, which makes an out-of-date device
        /// throw during connect and skips the post-connect query block. Call it before
        /// CreateReceiveBuffer if the forced VU events are to take effect.
        /// </summary>
        public void Test_SetDSP_FileName(string fileName, bool forceDSP_download)
        {
            if (fileName != "")
            {
                fullDSPPath = Path.Combine(EXEdirectoryPath, fileName);
            }
            else
            {
                fullDSPPath = "";
            }
            RunningTestApplication = true;
            _forceDspDownload = forceDSP_download;
            _showVuEvents = true;
        }

        /// <summary>
        /// Progress handler for the firmware-update object. When the update reports ready, port
        /// parsing is switched back on. Otherwise the heartbeat is stopped, the handler polls every
        /// 100 ms until InsideTimer reaches zero, and only then disables port processing. That
        /// order keeps normal parsing from reading the port while the update uses it. The loop has
        /// no time limit.
        /// </summary>
        private void upgradeFirmware_UpgradeProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            OdsTrace.Instance.WriteVerbose("upgradeFirmware_UpgradeProgressChanged " + e.ProgressPercentage + "%, Silabs_Update.IsReady=" + Silabs_Update.IsReady);

            if (Silabs_Update.IsReady)
            {
                EnablePortProcessing = true;
                return;
            }

            HeartBeatEnabled = false;
            while (InsideTimer > 0)
            {
                Thread.Sleep(100);
            }

            EnablePortProcessing = false;
        }

        /// <summary>
        /// Set only by Test_SetDSP_FileName. Forces a DSP download on the next connect when a DSP
        /// image path is configured.
        /// </summary>
        private bool _forceDspDownload;
        /// <summary>
        /// Environment.TickCount of the previous heartbeat. It starts at 0, so the first heartbeat
        /// after start-up normally sees a gap above 4500 ms and re-enables events.
        /// </summary>
        private int _lastSentHeartBeat;
        /// <summary>
        /// Passed to ReceiveBuffer in CreateReceiveBuffer; initialised from settings and forced on
        /// by the test hook.
        /// </summary>
        private bool _showVuEvents;

        /// <summary>
        /// Sends a heartbeat command on every call. If more than 4500 ms have passed since the
        /// previous call, it also re-sends the event subscriptions. Example: with heartbeats paused
        /// for 6000 ms, 6000 &gt; 4500 and EnableEvents runs before the timestamp is refreshed. The
        /// subtraction on TickCount values also behaves across the counter's wrap, since int
        /// arithmetic here is unchecked by default.
        /// </summary>
        public override void SendHeartBeat()
        {
            //prevents reset in system using startup to specified command to poll settings
            Execute(new SendHeartBeatCommand());

            //If the heartbeat is lost (only if we really are connected
            //and therefore should get correct reply), enable events again
            //(hack for laptops that do not provide "hot plug and play" on all connectors)
            if (Environment.TickCount - _lastSentHeartBeat > 4500)
            {
                if (Connected || deviceConnected || Port.Connected || Connected)
                    EnableEvents();
            }
            // Updated after the check, so the gap is always measured between two consecutive
            // heartbeat calls, not from the last EnableEvents.
            _lastSentHeartBeat = Environment.TickCount;
        }

        /// <summary>
        /// Marks the audiometer module enabled in the shared device state and reports success. A
        /// subclass that returns false makes Port_ConnectedChanged treat firmware as unavailable,
        /// which skips the transducer reads, sound control, services and heartbeat start, while
        /// still reporting the device connected.
        /// </summary>
        protected internal virtual bool SetAudModuleActive()
        {
            tokenHandler.sharedMembers.silabsDevice.AudEnable = true;
            return true;
        }

        /// <summary>
        /// Called during connect only when InsideExecute is above zero. The base version
        /// re-downloads the DSP image.
        /// </summary>
        protected virtual void RestartDsp()
        {
            Download2DSP();
        }

        /// <summary>
        /// Sockets queried by GetTransducerInfo: every SocketId value by default. Subclasses can
        /// narrow the list to cut the six commands sent per socket.
        /// </summary>
        protected virtual Array GetAvailableTransducers()
        {
            return Enum.GetValues(typeof(SocketId));
        }

        /// <summary>
        /// Enables the AKRX reply switch only when the DSP version is above the threshold; older
        /// DSP firmware gets no command at all.
        /// </summary>
        protected virtual void EnableAkrx()
        {
            if (tokenHandler.sharedMembers.dspDevice.version > new Version("1.02.0004"))
            {
                SetSignalOnOff(true, SwitchId.AkrxReplyEnable);
            }
        }

        /// <summary>
        /// Creates the firmware-download object only on the first call. Later connects keep that
        /// object with the file path and port it was built with, so a DSP path changed after the
        /// first connect does not reach it.
        /// </summary>
        protected virtual void PrepareFirmwareDownload(string firmwareFilePath, IAudPort<SilabsPortOptions> port)
        {
            if (firmwareDownload == null)
            {
                firmwareDownload = new FirmwareDownload(firmwareFilePath, port,
                                                                    SilabsDeviceType);
            }
        }

        /// <summary>
        /// Clears cached transducer data, then queries each socket in a fixed order: user id,
        /// serial number, name, properties, calibration state, socket info. The six command objects
        /// are created once and their socket id is reassigned on every pass. The token handler
        /// stores the replies in shared members, which GetToneAndSpeechCalibration later reads for
        /// the frequency range.
        /// </summary>
        public virtual void GetTransducerInfo()
        {
            tokenHandler.sharedMembers.ClearTransducers();
            GetSocketTransducerInfoCommand getSocketTransducerInfoCommand = new GetSocketTransducerInfoCommand();
            GetTransducerNameCommand getTransducerNameCommand = new GetTransducerNameCommand();
            GetTransducerPropertyCommand getTransducerPropertyCommand = new GetTransducerPropertyCommand();
            GetTransducerSerialNumberCommand getTransducerSerialNumberCommand = new GetTransducerSerialNumberCommand();
            GetTransducerUserIDCommand getTransducerUserIDCommand = new GetTransducerUserIDCommand();
            GetCalibrationStateCommand getCalibrationStateCommand = new GetCalibrationStateCommand();

            foreach (var transducer in GetAvailableTransducers())
            {
                getTransducerSerialNumberCommand.socketId = (SocketId)transducer;
                getTransducerUserIDCommand.socketId = (SocketId)transducer;
                getTransducerNameCommand.SocketId = (SocketId)transducer;
                getSocketTransducerInfoCommand.SocketId = (SocketId)transducer;
                getTransducerPropertyCommand.SocketId = (SocketId)transducer;
                getCalibrationStateCommand.SocketId = (SocketId)transducer;
                Execute(getTransducerUserIDCommand);
                Execute(getTransducerSerialNumberCommand);
                Execute(getTransducerNameCommand);
                Execute(getTransducerPropertyCommand);
                Execute(getCalibrationStateCommand);
                Execute(getSocketTransducerInfoCommand);
            }
        }

        /// <summary>
        /// Per-socket flag, indexed by (int)SocketId, set once a socket's full tone and speech
        /// calibration is in shared members. It has 15 slots, so a SocketId value of 15 or more
        /// would throw IndexOutOfRangeException. Port_ConnectedChanged clears every flag on
        /// connect.
        /// </summary>
        private bool[] _toneAndSpeechCalibrationRead = new bool[15];

        /// <summary>
        /// Reads a socket's calibration only once per connection. It returns early if the flag is
        /// set or the disk cache supplies the data. Otherwise it requests SPL data for each allowed
        /// frequency inside the transducer's min–max range, then the frequency-0 SPL request, then
        /// HL at frequency 0 followed by each in-range frequency. Example: with a range of 250 to
        /// 8000, any allowed frequency above 8000 or below 250 is not requested and keeps its
        /// earlier value in shared members.
        /// </summary>
        public void GetToneAndSpeechCalibration(SocketId socketId)
        {
            if (_toneAndSpeechCalibrationRead[(int)socketId])
                return;

            if (ReadToneAndSpeechCalibrationFromDisk(socketId))
                return;

            var theWatch = Stopwatch.StartNew();
            OdsTrace.Instance.WriteInfo("GetToneAndSpeechCalibration - begin");

            var getSplCalibrationDataCommand = new GetSplCalibrationDataCommand { SocketId = socketId };
            foreach (short freq in AlligatorSharedMembers.AllowedFreq)
            {
                if (freq <= tokenHandler.sharedMembers.transducerMaxFreq[(int)socketId]
                    && freq >= tokenHandler.sharedMembers.transducerMinFreq[(int)socketId])
                {
                    getSplCalibrationDataCommand.Frequency = freq;
                    Execute(getSplCalibrationDataCommand);
                }
            }
            // Frequency 0 is the same request GetSpeechCalibration sends. Sending it here is what
            // allows this method to set _speechCalibrationRead below as well.
            getSplCalibrationDataCommand.Frequency = 0;
            Execute(getSplCalibrationDataCommand);

            var getHlCalibrationDataCommand = new GetHlCalibrationDataCommand
            {
                Frequency = 0,
                SocketId = socketId
            };
            Execute(getHlCalibrationDataCommand);
            foreach (short freq in AlligatorSharedMembers.AllowedFreq)
            {
                if (freq <= tokenHandler.sharedMembers.transducerMaxFreq[(int)socketId]
                    && freq >= tokenHandler.sharedMembers.transducerMinFreq[(int)socketId])
                {
                    getHlCalibrationDataCommand.Frequency = freq;
                    Execute(getHlCalibrationDataCommand);
                }
            }

            // Both flags are set because the frequency-0 SPL and HL values read above cover what
            // GetSpeechCalibration would fetch.
            _toneAndSpeechCalibrationRead[(int)socketId] = true;
            _speechCalibrationRead[(int)socketId] = true;

            // If the cache belongs to another audiometer or serial number, it is cleared and
            // re-tagged first, so entries from two devices never mix. The socket's entry is then
            // created or reused and overwritten with the values just read. SpeechHlOffset is
            // filled from speechNoiseHlOffset, and ReadToneAndSpeechCalibrationFromDisk writes it
            // back to the same array, so the round trip is consistent.
            if (CalibrationDiskCache != null)
            {
                if (CalibrationDiskCache.Audiometer != AlligatorSharedMembers.Audiometer
                    || CalibrationDiskCache.SerialNumber != AlligatorSharedMembers.silabsDevice.SerialNo)
                {
                    CalibrationDiskCache.Clear();
                    CalibrationDiskCache.SerialNumber = AlligatorSharedMembers.silabsDevice.SerialNo;
                    CalibrationDiskCache.Audiometer = AlligatorSharedMembers.Audiometer.Value;
                }

                var socketIndex = (int)socketId;
                var newCalibration = CalibrationDiskCache.GetOrCreate(socketIndex);
                newCalibration.CalibDate = AlligatorSharedMembers.transducerCalibDate[socketIndex];
                newCalibration.Type = AlligatorSharedMembers.transducerType[socketIndex];
                newCalibration.SpeechNoiseSplOffset = AlligatorSharedMembers.speechNoiseSplOffset[socketIndex];
                newCalibration.SpeechSplOffset = AlligatorSharedMembers.speechSplOffset[socketIndex];
                newCalibration.SpeechHlOffset = AlligatorSharedMembers.speechNoiseHlOffset[socketIndex];
                newCalibration.WhiteNoiseSplOffset = AlligatorSharedMembers.whiteNoiseSplOffset[socketIndex];
                // Arrays are sized to AllowedFreq, so freqIndex lines up with the second index of
                // the shared offset tables. Out-of-range frequencies are copied too, with whatever
                // value shared members hold for them.
                newCalibration.ToneHlOffset = new int[AlligatorSharedMembers.AllowedFreq.Length];
                newCalibration.ToneSplOffset = new int[AlligatorSharedMembers.AllowedFreq.Length];
                for (var freqIndex = 0; freqIndex < AlligatorSharedMembers.AllowedFreq.Length; freqIndex++)
                {
                    newCalibration.ToneHlOffset[freqIndex] = AlligatorSharedMembers.toneHlOffset[socketIndex, freqIndex];
                    newCalibration.ToneSplOffset[freqIndex] = AlligatorSharedMembers.toneSplOffset[socketIndex, freqIndex];
                }
            }  
            
            OdsTrace.Instance.WriteInfo("GetToneAndSpeechCalibration - end. Time used [ms] = " + theWatch.ElapsedMilliseconds);
        }

        /// <summary>
        /// Per-socket flag for the frequency-0 speech calibration alone. It is also set by
        /// GetToneAndSpeechCalibration and by a successful disk read, and cleared on each connect.
        /// </summary>
        private bool[] _speechCalibrationRead = new bool[15];

        /// <summary>
        /// Sends only the frequency-0 SPL and HL requests. It does not set the tone flag, so a
        /// later GetToneAndSpeechCalibration for the same socket still reads the full per-frequency
        /// set.
        /// </summary>
        public void GetSpeechCalibration(SocketId socketId)
        {
            if (_speechCalibrationRead[(int)socketId])
                return;

            if (ReadToneAndSpeechCalibrationFromDisk(socketId))
                return;

            var getSplCalibrationDataCommand = new GetSplCalibrationDataCommand { Frequency = 0, SocketId = socketId };
            Execute(getSplCalibrationDataCommand);

            var getHlCalibrationDataCommand = new GetHlCalibrationDataCommand { Frequency = 0, SocketId = socketId };
            Execute(getHlCalibrationDataCommand);

            _speechCalibrationRead[(int) socketId] = true;
        }

        /// <summary>
        /// Returns true only when a cache is set, matches the device's audiometer and serial
        /// number, holds an entry for the socket, and that entry's calibration date equals the
        /// transducer's current calibration date. A recalibrated transducer therefore always forces
        /// a device read. On a hit, the offsets are copied into shared members and both read flags
        /// are set.
        /// </summary>
        private bool ReadToneAndSpeechCalibrationFromDisk(SocketId socketId)
        {
            try
            {
                if (CalibrationDiskCache != null)
                {
                    if (CalibrationDiskCache.Audiometer == AlligatorSharedMembers.Audiometer
                        && CalibrationDiskCache.SerialNumber == AlligatorSharedMembers.silabsDevice.SerialNo)
                    {
                        // Exists and First each scan the list. If several entries share a socket
                        // index, the first one is used.
                        if (CalibrationDiskCache.Calibrations.Exists(c => c.SocketIndex == (int)socketId))
                        {
                            var calibration = CalibrationDiskCache.Calibrations.First(c => c.SocketIndex == (int)socketId);
                            if (calibration.CalibDate == AlligatorSharedMembers.transducerCalibDate[(int)socketId])
                            {
                                OdsTrace.Instance.WriteVerbose("GetSpeechCalibration - Reading cached values from disk");
                                var socketIndex = (int)socketId;
                                AlligatorSharedMembers.speechNoiseSplOffset[socketIndex] = calibration.SpeechNoiseSplOffset;
                                AlligatorSharedMembers.speechSplOffset[socketIndex] = calibration.SpeechSplOffset;
                                AlligatorSharedMembers.speechNoiseHlOffset[socketIndex] = calibration.SpeechHlOffset;
                                AlligatorSharedMembers.whiteNoiseSplOffset[socketIndex] = calibration.WhiteNoiseSplOffset;
                                for (var freqIndex = 0; freqIndex < AlligatorSharedMembers.AllowedFreq.Length; freqIndex++)
                                {
                                    // Tone HL values go through the SetToneHlOffset method, while
                                    // SPL values are written straight into the array, matching how
                                    // each table is exposed.
                                    AlligatorSharedMembers.SetToneHlOffset(socketIndex, freqIndex, calibration.ToneHlOffset[freqIndex]);
                                    AlligatorSharedMembers.toneSplOffset[socketIndex, freqIndex] = calibration.ToneSplOffset[freqIndex];
                                }
                                _toneAndSpeechCalibrationRead[(int)socketId] = true;
                                _speechCalibrationRead[(int)socketId] = true;
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                OdsTrace.Instance.WriteWarning("GetSpeechCalibration - Reading cached values from disk failed: " + ex.Message);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Sent to the device as ResponderEnabled in EnableEvents. Subclasses override it to limit
        /// which patient responders report.
        /// </summary>
        public virtual EarStates Responders
        {
            get { return EarStates.Binaural; }
        }

        /// <summary>
        /// Gates the narrowband stimulus-resolution query during connect. Subclasses return false
        /// to skip it.
        /// </summary>
        public virtual bool FreshNoiseSupported
        {
            get { return true; }
        }

        /// <summary>
        /// Connect and disconnect handler. Services are removed first. On disconnect the device is
        /// cleaned up. On connect: reset state, attach port handlers, read firmware file versions,
        /// then, unless the update object reports monitor mode, query status, download DSP firmware
        /// if needed, run the full initialization, and report Connected. Any exception is stored in
        /// connectError and, outside a running Execute, leads to Disconnect.
        /// </summary>
        protected override void Port_ConnectedChanged(object sender, System.EventArgs e)
        {
            OdsTrace.Instance.WriteVerbose("AlligatorDevice.Port_ConnectedChanged() " + PortConnected);
            // Returns without touching the port or services while the device is being disposed.
            if (disposing)
                return;
            try
            {
                base.Port_ConnectedChanged(sender, e);
                // Clearing services before either branch means a caller never sees services from a
                // previous session. The connect path registers them again as each stage succeeds.
                RemoveServices();
                if (!PortConnected)
                {
                    // The Disconnected notification goes out only if the device had reached the
                    // connected state. A port drop during a connect that never finished just
                    // cleans up silently.
                    if (deviceConnected)
                    {
                        CleanUp();
                        SendConnectedChanged(DeviceConnectionState.Disconnected);
                    }
                    else
                    {
                        CleanUp();
                    }
                }
                else
                {
                    // The port object becomes the set-settings command's lock, the same object
                    // locked here when port handlers are attached or detached.
                    SetMsCommand.thisLock = Port;
                    EnablePortProcessing = false;
                    connectError = null;
                    // Forces the next settings change to be applied in full. Both channels are
                    // also marked off in the shared settings.
                    _measurementSettingsSyncronized = false;
                    tokenHandler.sharedMembers.AlligatorMeasurementSettings.Channel1On = false;
                    tokenHandler.sharedMembers.AlligatorMeasurementSettings.Channel2On = false;

                    // Calibration is read again after every connect, since the attached device or
                    // its transducer calibration may have changed.
                    foreach (var socketId in Enum.GetValues(typeof(SocketId)))
                    {
                        _toneAndSpeechCalibrationRead[(int)socketId] = false;
                        _speechCalibrationRead[(int)socketId] = false;
                    }

                    // Built only when none exists. DisposeReceiveBuffer and SetOptionsWithCasting
                    // set it to null, so new port options get a fresh update object.
                    if (Silabs_Update == null)
                    {
                        Silabs_Update = new SilabsUpdate(fullSilabsPath, (SilabsPort)Port, SilabsDeviceType);
                        Silabs_Update.UpgradeProgressChanged += upgradeFirmware_UpgradeProgressChanged;
                    }
                    // Discards anything received before the port handlers below are attached.
                    DelayFlushPort();
                    receiveBuffer.Flush();
                    lock (Port)
                    {
                        Port.Context = this;
                        Port.ContextEvents.DataReady += Port_DataReady;
                        Port.ContextEvents.PortError += Port_PortError;
                    }
                    PrepareFirmwareDownload(fullDSPPath, Port);

                    // The out parameters write the firmware file's product name, versions and
                    // device code straight into the shared disk-side record.
                    Silabs_Update.GetFileVersion(out tokenHandler.sharedMembers.silabsDisk.ProductName,
                                                 out tokenHandler.sharedMembers.silabsDisk.ProgVer,
                                                 out tokenHandler.sharedMembers.silabsDisk.BootLoaderVer,
                                                 out tokenHandler.sharedMembers.silabsDisk.DeviceCode);

                    // Starts true only when a DSP image path is set. Later steps may clear it, and
                    // it then gates not only DSP downloads but the whole full-initialization block
                    // further down. With it false, the device is still reported Connected, but
                    // without transducer data, sound control or the heartbeat.
                    var firmwareUpdateAvailable = fullDSPPath != "";
                    if (firmwareUpdateAvailable)
                    {
                        tokenHandler.sharedMembers.dspDisk.Version = new Version(firmwareDownload.GetFileHeaderVersion());
                    }

                    Services.AddService(typeof(IGetDeviceInfoCommand), new GetDeviceInfoCommand());
                    Services.AddService(typeof(IUpgradeFirmware), Silabs_Update);

                    // In monitor mode, the versions are set to the lowest placeholder so any later
                    // comparison treats the device as older than the files. The device is marked
                    // connected, but port processing stays off, no Connected event is raised, and
                    // only the info and upgrade services are registered.
                    if (Silabs_Update.InMonitor())
                    {
                        tokenHandler.sharedMembers.silabsDevice.MainApplRunning = false;
                        tokenHandler.sharedMembers.silabsDevice.AudEnable = null;
                        tokenHandler.sharedMembers.dspDevice.version = new Version("0.00.0001");
                        tokenHandler.sharedMembers.silabsDevice.ProgVer = new Version("0.00.0001");
                        deviceConnected = true;
                    }
                    else
                    {
                        EnablePortProcessing = true;
                        DelayFlushPort();
                        receiveBuffer.Flush();

                        // These status queries fill dspDevice.Running and the device-side code and
                        // version that the checks below compare.
                        Execute(new GetDSPStatusCommand());
                        Execute(new GetSilabsStatusCommand());
                        Execute(new GetSilabsVersionCommand());

                        // A device-code mismatch sets the disk version to the lowest placeholder.
                        // The next comparison then cannot find the device older than the file, so
                        // that firmware file plays no part in this connect.
                        if (tokenHandler.sharedMembers.silabsDevice.DeviceCode != tokenHandler.sharedMembers.silabsDisk.DeviceCode)
                        {
                            OdsTrace.Instance.WriteWarning("Wrong silabs device code on disk, Ignore firmware upgrade.");
                            tokenHandler.sharedMembers.silabsDisk.ProgVer = new Version("0.00.0001");
                        }

                        // Example: device program version 1.2 against a 1.3 file. In the test
                        // application with a DSP image this throws, and the catch below stores it
                        // and disconnects. Otherwise firmwareUpdateAvailable becomes false, which
                        // skips DSP work and full initialization, leaving the upgrade service for
                        // the caller.
                        if (tokenHandler.sharedMembers.silabsDevice.ProgVer < tokenHandler.sharedMembers.silabsDisk.ProgVer)
                        {
                            if (RunningTestApplication && firmwareUpdateAvailable)
                            {
                                throw new Exception("Silabs in target out of date");
                            }
                            firmwareUpdateAvailable = false;
                        }

                        // A DSP download happens when the DSP is not running, when the test hook
                        // forces it, or when a file whose name starts with ForceDSPDownload sits
                        // beside the executing assembly, but only while firmwareUpdateAvailable is
                        // still true.
                        if (!tokenHandler.sharedMembers.dspDevice.Running || _forceDspDownload || Directory.GetFiles(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "ForceDSPDownload*").Length > 0)
                        {
                            if (firmwareUpdateAvailable)
                            {
                                Download2DSP();
                            }
                        }
                        else
                        {
                            //Can not send commands on http when bootupp (download fw), must skip this check
                            if (InsideExecute > 0)
                            {
                                RestartDsp();
                            }
                            // Timeouts here must not disconnect in the middle of connect. Any
                            // failure sets the placeholder version, so the comparison below
                            // downloads the DSP image if one is available.
                            CommonCommand cmd = new GetDSPVersionCommand();
                            cmd.DisconnectOnTimeout = false;
                            try
                            {
                                Execute(cmd);
                            }
                            catch (Exception)
                            {
                                tokenHandler.sharedMembers.dspDevice.version = new Version("0.00.0001");
                            }
                            if (tokenHandler.sharedMembers.dspDevice.version < tokenHandler.sharedMembers.dspDisk.Version)
                            {
                                if (firmwareUpdateAvailable)
                                {
                                    Download2DSP();
                                }
                            }
                        }
                        if (firmwareUpdateAvailable)
                        {
                            tokenHandler.sharedMembers.CheckDspRestart = false;
                        }

                        // A subclass returning false from SetAudModuleActive turns off the rest of
                        // the initialization in the same way an out-of-date device does.
                        if (firmwareUpdateAvailable && !SetAudModuleActive())
                        {
                            firmwareUpdateAvailable = false;
                        }

                        // Full initialization runs only with firmware usable, the port still
                        // connected, and outside the test application.
                        if (firmwareUpdateAvailable && PortConnected && !RunningTestApplication)
                        {
                            Execute(new GetSelfTestStatusCommand());
                            Execute(new GetDSPVersionCommand());
                            // The hardware check applies only to the base product id. A version
                            // below 4 is reported through OnErrorReceived, but connect continues.
                            if (Options.ProductId == Alligator_USB_PID)
                            {
                                Execute(new GetHardwareVersionCommand());
                                if (tokenHandler.sharedMembers.HardwareVersion < 4)
                                {
                                    OnErrorReceived(new Exception("Device Hardware version is not supported"), false);
                                }
                            }
                            RunningMetaCommand = false;
                            GetTransducerInfo();
                            EnableAkrx();
                            EnableEvents();
                            if (tokenHandler.sharedMembers.dspDevice.version > new Version("1.03.0017"))
                            {
                                Execute(new GetGeneratorPulsingDurationCommand());
                            }

                            // The sound-control state is captured before InitializeSoundControl
                            // releases the old instance, so the reconnect branch below can restore
                            // it on the new one.
                            AudSoundControlState audSoundControlState = null;
                            if (_audSoundControl != null)
                            {
                                audSoundControlState = _audSoundControl.GetSoundControlState();
                            }
                            InitializeSoundControl();
                            
                            if (tokenHandler.sharedMembers.dspDevice.version > new Version("1.00.0127") && FreshNoiseSupported)
                            {
                                Execute(new GetNarrowBandStimulusFreqencyResolutionCommand());
                            }

                            if (tokenHandler.sharedMembers.dspDevice.version > new Version("1.00.0127"))
                            {
                                Execute(new GetNumberOfUncorrelatedNoiseChannelsCommand());
                            }

                            AddServices();

                            // The heartbeat starts only after services are registered, so
                            // SendHeartBeat never runs against a half-initialized device.
                            HeartBeatTimer.Interval = AlligatorSettings.Default.PollingInterval;
                            HeartBeatEnabled = true;

                            // According to the log messages, InsideExecute above zero marks a
                            // reconnect during a running command. The previous sound state and the
                            // full current settings are re-sent so the device matches the
                            // application again.
                            if (InsideExecute > 0)
                            {
                                if (audSoundControlState != null)
                                {
                                    OdsTrace.Instance.WriteInfo("Resending soundcontrolState after retry connect - begin");
                                    _audSoundControl.RestoreSoundControlState(audSoundControlState);
                                    OdsTrace.Instance.WriteInfo("Resending soundcontrolState after retry connect - end");
                                }

                                OdsTrace.Instance.WriteInfo("Resending settings after retry connect - begin");
                                SetMsCommand.SetMeasurementSettings(tokenHandler.sharedMembers.AlligatorMeasurementSettings);
                                OdsTrace.Instance.WriteInfo("Resending settings after retry connect - end");
                            }
                        }
                        // Checked again because the port may have dropped during the steps above.
                        // This point is also reached when firmware was marked unavailable.
                        if (PortConnected)
                        {
                            deviceConnected = true;
                            SendConnectedChanged(DeviceConnectionState.Connected);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // The error is kept in connectError for later inspection. Disconnect is called
                // only when no Execute is running.
                connectError = exc;
                OdsTrace.Instance.WriteWarning("Connection error: " + exc);
                if (PortConnected && InsideExecute == 0)
                {
                    Disconnect();
                }
            }
        }

        /// <summary>
        /// Registers the command services available after a full connect. Each is a new instance
        /// except SetMsCommand, which must be the shared instance so its events reach this class.
        /// </summary>
        protected virtual void AddServices()
        {
            Services.AddService(typeof(IAudiometerInitCommand), new AudiometerInitCommand());
            Services.AddService(typeof(IGetCurrentClientIdCommand), new GetCurrentClientIdCommand());
            Services.AddService(typeof(IGetMeasurementSettingsCommand), new GetMeasurementSettingsCommand(tokenHandler.sharedMembers));
            Services.AddService(typeof(IGetSoundStatusCommand), new GetSoundStatusCommand());
            Services.AddService(typeof(IGetTransducerInfoCommand), new GetTransducerInfoCommand());
            Services.AddService(typeof(ISetPatientResponseEvents), new SetPatientResponseEventsCommand());
            Services.AddService(typeof(ISetMeasurementSettingsCommand), SetMsCommand);
            Services.AddService(typeof(IActivateAudiometerCommand), new ActivateAudiometerCommand(this));
        }

        /// <summary>
        /// Also removes IGetDeviceInfoCommand and IUpgradeFirmware, added directly in
        /// Port_ConnectedChanged, and IAudSoundControl, added by InitializeSoundControl. Every
        /// service either connect path can register is therefore cleared.
        /// </summary>
        protected virtual void RemoveServices()
        {
            Services.RemoveService(typeof(IGetDeviceInfoCommand));
            Services.RemoveService(typeof(IAudiometerInitCommand));
            Services.RemoveService(typeof(IGetCurrentClientIdCommand));
            Services.RemoveService(typeof(IGetMeasurementSettingsCommand));
            Services.RemoveService(typeof(ISetMeasurementSettingsCommand));
            Services.RemoveService(typeof(IGetSoundStatusCommand));
            Services.RemoveService(typeof(IUpgradeFirmware));
            Services.RemoveService(typeof(IGetTransducerInfoCommand));
            Services.RemoveService(typeof(ISetPatientResponseEvents));
            Services.RemoveService(typeof(IAudSoundControl));
            Services.RemoveService(typeof(IActivateAudiometerCommand));
        }

        /// <summary>
        /// Re-sends the responder setting and turns on sound-status events. It subscribes to VU
        /// data at rate 25 only for burst tests, operator microphone on either channel, or
        /// talk-forward on; otherwise no VU command is sent and any earlier subscription stays as
        /// it was. It ends by clearing heartBeatTimeout. Called on connect, from SendHeartBeat
        /// after a long gap, and at the end of a settings change after a heartbeat timeout.
        /// </summary>
        internal void EnableEvents()
        {
            var setPatientResponseEventsCommand = new SetPatientResponseEventsCommand { ResponderEnabled = Responders };
            Execute(setPatientResponseEventsCommand);
            var setSoundStatusMonitor = new SetSoundStatusMonitor { EnableSoundEvents = true };
            Execute(setSoundStatusMonitor);
            if (
                    tokenHandler.sharedMembers.MeasCond.TestMode == AudiometerTestMode.StimulusBurstTest
                    || tokenHandler.sharedMembers.MeasCond.SignalType1 == TSignalType.OperatorMicrophone
                    || tokenHandler.sharedMembers.MeasCond.SignalType2 == TSignalType.OperatorMicrophone
                    || tokenHandler.sharedMembers.InterCom.TalkForwardOn == true
                )
            {
                var setVuMeterSubscriptonCommand = new SetVuMeterSubscriptonCommand();
                setVuMeterSubscriptonCommand.Event_freq = 25;
                // An unset TalkForwardOn is sent as off. The condition above can be true for the
                // other reasons while TalkForwardOn is still unset.
                setVuMeterSubscriptonCommand.TalkForwardOn = tokenHandler.sharedMembers.InterCom.TalkForwardOn == true;
                Execute(setVuMeterSubscriptonCommand);
            }
            tokenHandler.sharedMembers.heartBeatTimeout = false;
        }

        /// <summary>
        /// Play-state changes from the sound control are ignored while it is set to play to the end
        /// of the stream.
        /// </summary>
        void audSoundControl_PlayStateChanged(object sender, EventArgs<MeasurementState> e)
        {
            if (!_audSoundControl.PlayToEndOfStream)
            {
                PlayStateChanged(e.Value);
            }
        }

        /// <summary>
        /// Maps the presenting flag to PresentingPreviousData while true and to Idle when false.
        /// </summary>
        void audSoundControl_Presenting(object sender, EventArgs<bool> e)
        {
            PlayStateChanged(e.Value ? MeasurementState.PresentingPreviousData : MeasurementState.Idle);
        }

        void audSoundControl_PlayingAutoStopped(object sender, System.EventArgs e)
        {
            PlayStateChanged(MeasurementState.Idle);
        }

        /// <summary>
        /// Raises MeasurementSettingsChanged for a play-state change without sending any device
        /// command. A one-field delta is merged into the current settings, and the real delta is
        /// computed against the current settings before PlayState is stored, so it still shows the
        /// change. A state equal to the stored one is ignored.
        /// </summary>
        private void PlayStateChanged(MeasurementState state)
        {
            if (state == tokenHandler.sharedMembers.PlayState)
                return;
            var deltaFromAudSoundControl = new MeasurementSettings(false);
            deltaFromAudSoundControl.PlayState = state;
            MeasurementSettings mergedMeasurementSettings = MeasurementSettingsMerger.CreateMergedMeasurementSettings(tokenHandler.sharedMembers.AlligatorMeasurementSettings, deltaFromAudSoundControl);
            MeasurementSettings changedSettings = DeltaHandler.CreateDeltaMeasurementSettings(mergedMeasurementSettings, tokenHandler.sharedMembers.AlligatorMeasurementSettings);
            tokenHandler.sharedMembers.AlligatorMeasurementSettings.PlayState = deltaFromAudSoundControl.PlayState;
            if (MeasurementSettingsChanged != null)
                MeasurementSettingsChanged(this, new MeasurementSettingsEventArgs(mergedMeasurementSettings, changedSettings));
        }

        /// <summary>
        /// Same pattern as PlayStateChanged, for the CD-present flag: returns early if nothing
        /// changed, otherwise merges, computes the delta against the old value, stores the new
        /// value, and raises the event.
        /// </summary>
        void audSoundControl_CdIsPresentChanged(object sender, EventArgs<bool> e)
        {
            var cdIsPresent = e.Value;
            if (cdIsPresent == tokenHandler.sharedMembers.CdIsPresented)
                return;
            MeasurementSettings deltaFromAudSoundControl = new MeasurementSettings(false);
            deltaFromAudSoundControl.StreamingCond.CdIsPresented = e.Value;
            MeasurementSettings mergedMeasurementSettings = MeasurementSettingsMerger.CreateMergedMeasurementSettings(tokenHandler.sharedMembers.AlligatorMeasurementSettings, deltaFromAudSoundControl);
            MeasurementSettings changedSettings = DeltaHandler.CreateDeltaMeasurementSettings(mergedMeasurementSettings, tokenHandler.sharedMembers.AlligatorMeasurementSettings);
            tokenHandler.sharedMembers.AlligatorMeasurementSettings.StreamingCond.CdIsPresented = deltaFromAudSoundControl.StreamingCond.CdIsPresented;
            if (MeasurementSettingsChanged != null)
                MeasurementSettingsChanged(this, new MeasurementSettingsEventArgs(mergedMeasurementSettings, changedSettings));
        }

        /// <summary>
        /// Disposes every static sound-control instance, even when this device holds none, then
        /// unsubscribes, disposes and unregisters its own instance. Afterwards _audSoundControl is
        /// null, so later null checks skip sound work.
        /// </summary>
        private void ReleaseSoundControl()
        {
            AudSoundControl.DisposeAllInstances();
            if (_audSoundControl != null)
            {
                _audSoundControl.CdIsPresentChanged -= audSoundControl_CdIsPresentChanged;
                _audSoundControl.PlayStateChanged -= audSoundControl_PlayStateChanged;
                _audSoundControl.PlayingAutoStopped -= audSoundControl_PlayingAutoStopped;
                _audSoundControl.Presenting -= audSoundControl_Presenting;
                _audSoundControl.PulsingDuringBlockingMethods -= audSoundControl_PulsingDuringBlockingMethods;
                _audSoundControl.Dispose();
                Services.RemoveService(typeof(IAudSoundControl));
                _audSoundControl = null;
            }
        }

        internal void StopSoundControls()
        {
            if (_audSoundControl != null)
                _audSoundControl.StopAllInstances();
        }

        /// <summary>
        /// Always starts from a fresh instance: the previous one is released, the new one is bound
        /// to a USB id built from the shared sound-card product id, named from shared members, and
        /// set not to use the default sound card. It is registered under the static name "Device"
        /// and as the IAudSoundControl service. The streams used by DelayedStreamingSettings are
        /// looked up on this instance.
        /// </summary>
        private void InitializeSoundControl()
        {
            ReleaseSoundControl();
            _audSoundControl = new AudSoundControl(null, null, 100, false, "AlligatorDevice");
            _audSoundControl.SetUsbId(new USB_ID(3123, tokenHandler.sharedMembers.UsbSoundCardProductId));
            _audSoundControl.SetIdentifier(tokenHandler.sharedMembers.AudSoundControlName);
            _audSoundControl.AllowDefaultSoundCard = false;
            _audSoundControl.CdIsPresentChanged += audSoundControl_CdIsPresentChanged;
            _audSoundControl.PlayStateChanged += audSoundControl_PlayStateChanged;
            _audSoundControl.PlayingAutoStopped += audSoundControl_PlayingAutoStopped;
            _audSoundControl.Presenting += audSoundControl_Presenting;
            _audSoundControl.PulsingDuringBlockingMethods += audSoundControl_PulsingDuringBlockingMethods;
            AudSoundControl.SetInstance("Device", _audSoundControl);

            if (_audSoundControl != null)
                Services.AddService(typeof(IAudSoundControl), _audSoundControl);
            else
                throw new DeviceException("Audiometer Sound Control not found");
        }

        /// <summary>
        /// The sound control raises this while it runs blocking methods, giving a subclass the
        /// chance to keep the device's heartbeat going.
        /// </summary>
        void audSoundControl_PulsingDuringBlockingMethods(object sender, System.EventArgs e)
        {
            SendHeartBeatWhenRunningBlockingMethods();
        }

        /// <summary>
        /// Empty in the base class; override it to send heartbeats during long blocking
        /// sound-control calls.
        /// </summary>
        protected virtual void SendHeartBeatWhenRunningBlockingMethods()
        {
        }

        /// <summary>
        /// Setting this also sets SetMsCommand.AcceptNoTransducers. While it is true,
        /// tokenHandler_SoundStatusChanged starts no corrective settings thread.
        /// </summary>
        public override bool IgnoreFwNAK
        {
            get
            {
                return base.IgnoreFwNAK;
            }
            set
            {
                SetMsCommand.AcceptNoTransducers = value;
                base.IgnoreFwNAK = value;
            }
        }

        public event EventHandler<PatientResponseEventArgs> PatientResponse;
        public event EventHandler<VuDataEventArgs> VuMeterChanged;
        public event EventHandler<SoundStatusEventArgs> SoundStatusChanged;
        public event EventHandler<MeasurementDataChangedEventArgs> MeasurementDataChanged;
        public event Action<string> ClientChanged;

        private void tokenHandler_PatientResponse(object sender, PatientResponseEventArgs e)
        {
            OnPatientResponse(e);
        }

        /// <summary>
        /// VU data is re-wrapped in this namespace's VuDataEventArgs before it is raised, so
        /// listeners do not receive the driver-level args object.
        /// </summary>
        void tokenHandler_VuData(object sender, BriteMex.Drivers.VuDataEventArgs e)
        {
            if (VuMeterChanged != null)
                VuMeterChanged(this, new VuDataEventArgs(e.VuCh1, e.VuCh2, e.VuMic));
        }

        /// <summary>
        /// Corrective settings built on the token-handler thread by tokenHandler_SoundStatusChanged
        /// and read later by SetMeasurementSettingsThread. Each sound-status event replaces it.
        /// </summary>
        private MeasurementSettings _newSettings;

        /// <summary>
        /// Builds corrective settings from device sound status. An error on either channel while
        /// any channel is on, reversed or not idle switches everything off and sets the state to
        /// Idle. In SISI mode, SisiIncremented raises the increment count by one, and
        /// SisiMaxIncrements sets Idle once the count is 20 or more. Example: count 19 plus
        /// SisiIncremented gives 20. Corrections are sent on a background thread, at most one at a
        /// time.
        /// </summary>
        void tokenHandler_SoundStatusChanged(object sender, SoundStatusEventArgs e)
        {
            _newSettings = new MeasurementSettings(false);
            bool sendSettingsChanged = false;
            if ((e.SoundStatus1 == SoundStatus.Error || e.SoundStatus2 == SoundStatus.Error)
                && (tokenHandler.sharedMembers.Channel1Reverse.Value
                    || tokenHandler.sharedMembers.Channel2Reverse.Value
                    || tokenHandler.sharedMembers.Channel1On.Value
                    || tokenHandler.sharedMembers.Channel2On.Value
                    || tokenHandler.sharedMembers.State != MeasurementState.Idle))
            {
                sendSettingsChanged = true;
                _newSettings.Channel1Reverse = false;
                _newSettings.Channel2Reverse = false;
                _newSettings.Channel1On = false;
                _newSettings.Channel2On = false;
                _newSettings.State = MeasurementState.Idle;
            }
            if (tokenHandler.sharedMembers.MeasCond.TestMode == AudiometerTestMode.SisiTest)
            {
                if (e.SoundStatus1 == SoundStatus.SisiIncremented)
                {
                    sendSettingsChanged = true;
                    _newSettings.SisiPoint.NoOfIncrements = (short)(tokenHandler.sharedMembers.SisiNoOfIncrements.Value + 1);
                }
                if (e.SoundStatus1 == SoundStatus.SisiMaxIncrements)
                {
                    if (tokenHandler.sharedMembers.SisiNoOfIncrements.Value >= 20)
                    {
                        sendSettingsChanged = true;
                        _newSettings.State = MeasurementState.Idle;
                    }
                }
            }
            // Listeners get a new args object rather than the token handler's instance.
            e = new SoundStatusEventArgs(e.SoundStatus1, e.SoundStatus2, e.TimeStamp);
            OdsTrace.Instance.WriteInfo("SoundStatusChanged(" + e.SoundStatus1 + ", " + e.SoundStatus2 + ")");
            if (SoundStatusChanged != null && deviceConnected && PortConnected)
                SoundStatusChanged(this, e);

            if (deviceConnected
                && PortConnected
                && tokenHandler.sharedMembers.transducerInfo.Count > 0
                && !IgnoreFwNAK)
            {
                // A heartbeat timeout alone also starts the thread, sending the freshly created,
                // empty _newSettings.
                if (sendSettingsChanged || tokenHandler.sharedMembers.heartBeatTimeout)
                {
                    // Only one corrective thread runs at a time; a trigger that arrives while one
                    // is running is dropped, not queued.
                    if (_threadCompleted)
                    {
                        _threadCompleted = false;

                        new Thread(SetMeasurementSettingsThread).Start();
                    }
                }
            }
        }

        /// <summary>
        /// True when no corrective settings thread is running; cleared before the thread starts and
        /// set again when it ends.
        /// </summary>
        private bool _threadCompleted = true;

        /// <summary>
        /// Sends the corrective settings through SetMsCommand if the device is still connected;
        /// failures go to OnErrorReceived. _threadCompleted is set again on every path, so the next
        /// sound-status event can start a new thread.
        /// </summary>
        private void SetMeasurementSettingsThread()
        {
            try
            {
                OdsTrace.Instance.WriteVerbose("SetMeasurementSettingsThread begin");
                if (Connected)
                {
                    SetMsCommand.SetMeasurementSettings(_newSettings);
                }
                OdsTrace.Instance.WriteVerbose("SetMeasurementSettingsThread end (success)");
            }
            catch (Exception exp)
            {
                OnErrorReceived(exp, false);
                OdsTrace.Instance.WriteVerbose("SetMeasurementSettingsThread end (failed)");
            }
            _threadCompleted = true;
        }

        /// <summary>
        /// Set true by the token handler's SettingsChanged event and cleared by the settings
        /// handler before it sends commands. Reading it after a group of commands shows whether the
        /// device reported settings while they ran. The logId arguments of the getter and setter
        /// are not used.
        /// </summary>
        bool _measurementSettingChangedByDevice = true;
        private bool GetChangedByDeviceFlag(string logId)
        {
            return _measurementSettingChangedByDevice;
        }
        private void SetChangedByDeviceFlag(bool value, string logId)
        {
            _measurementSettingChangedByDevice = value;
        }

        void tokenHandler_SettingsChanged(object sender, System.EventArgs e)
        {
            SetChangedByDeviceFlag(true, "FromTokenHandler");
        }


        /// <summary>
        /// Raises PatientResponse with a new args object carrying the left and right response flags
        /// and timestamp.
        /// </summary>
        private void OnPatientResponse(PatientResponseEventArgs e)
        {
            if (PatientResponse != null)
                PatientResponse(this, new PatientResponseEventArgs(e.LeftResponseOn, e.RightResponseOn, e.TimeStamp));
        }

        /// <summary>
        /// Re-sends only the generator levels and talk-forward level whose flags are true, taking
        /// values from fullSettings. Used after levels are corrected in the settings handler.
        /// </summary>
        private void PossiblySetLevelsAndFrequencies(MeasurementSettings fullSettings, bool toneIntensity1Change, bool toneIntensity2Change, bool talkForwardLevelChange)
        {
            if (toneIntensity1Change)
            {
                SetLevelAndFreq((int)fullSettings.TonePoint.Intensity1.Value, (short)fullSettings.TonePoint.Freq1.Value, GeneratorSelect.Generator1);
            }
            if (toneIntensity2Change)
            {
                SetLevelAndFreq((int)fullSettings.TonePoint.Intensity2.Value, (short)fullSettings.TonePoint.Freq2.Value, GeneratorSelect.Generator2);
            }
            if (talkForwardLevelChange)
            {
                SetLevel(fullSettings.InterCom.TalkForwardLevel, LevelControl.TalkForward);
            }
        }

        /// <summary>
        /// A null level means the field did not change, so no command is sent. This lets callers
        /// pass delta fields directly.
        /// </summary>
        protected virtual void SetLevel(short? level, LevelControl controlId)
        {
            if (level != null)
            {
                var setLevel = new SetLevelCommand();
                setLevel.Level = level.Value;
                setLevel.level_control_id = controlId;
                OdsTrace.Instance.WriteVerbose("SetLevel(" + level + "; " + controlId + ")");
                Execute(setLevel);
            }
        }

        /// <summary>
        /// Sends a generator level and frequency. Level -32767 is sent as -200. Any other level
        /// gets that generator's fake offset, in the tenths-of-dB units made by To_dB10, and is
        /// then floored at -199. Example: level 400 with fakeOffset1 -150 sends 250; level -100
        /// with the same offset gives -250, sent as -199. While delayed streaming settings are
        /// applying, commands whose frequency differs from shared ToneFreq1 are skipped.
        /// </summary>
        private void SetLevelAndFreq(int level, short frequency, GeneratorSelect generatorSelect)
        {
            if (_delayedStreamingSettingsApplying)
            {
                // If we are changing freqency on a channel that we are currently delivering streaming output from, then skip (will be handled in the delayed setting methods instead)
                if (frequency != (short?)AlligatorSharedMembers.ToneFreq1)
                    return;
            }

            var setLevelAndFreq = new SetGeneratorLevelAndFrequencyCommand();
            setLevelAndFreq.Frequency = frequency;
            if (level == -32767)
            {
                setLevelAndFreq.Level = -200;
            }
            else
            {
                // Adjust level when using compound streaming
                if (generatorSelect == GeneratorSelect.Generator1)
                {
                    setLevelAndFreq.Level = level + AlligatorSharedMembers.fakeOffset1;
                }
                else
                {
                    setLevelAndFreq.Level = level + AlligatorSharedMembers.fakeOffset2;
                }
                if (setLevelAndFreq.Level < -199)
                {
                    setLevelAndFreq.Level = -199;
                }
                if (AlligatorSharedMembers.fakeOffset1 != 0 || AlligatorSharedMembers.fakeOffset2 != 0)
                {
                    OdsTrace.Instance.WriteVerbose("SetLevelAndFreq(" + level + "; " + frequency + "): " + setLevelAndFreq.Level + " FakeOffsets = " + AlligatorSharedMembers.fakeOffset1 + " ; " + AlligatorSharedMembers.fakeOffset2);
                }
           }
            setLevelAndFreq.Id = generatorSelect;
            Execute(setLevelAndFreq);
        }

        /// <summary>
        /// Scales to device units with integer division: pulse × 4 / 10, warble / 10, modulation /
        /// 100. Example: pulse 25, warble 55, modulation 500 send 10, 5 and 5; the warble remainder
        /// is dropped. The caller passes only the channel-1 values.
        /// </summary>
        private void SetWarbleAndPulseParameters(short warbleFrequency, short warbleModulation, short pulseFrequency)
        {
            SetGeneratorParametersCommand setParam = new SetGeneratorParametersCommand();
            setParam.Pulse_freq = (short)((int)pulseFrequency * 4 / 10);
            setParam.Warble_freq = (short)((int)warbleFrequency / 10);
            setParam.Warble_modulation = (short)((int)warbleModulation / 100);
            Execute(setParam);
        }

        /// <summary>
        /// A null switch value means the field did not change, so no command is sent. The delta
        /// fields can be passed in directly.
        /// </summary>
        protected virtual void SetSignalOnOff(bool? on, SwitchId Id)
        {
            if (on != null)
            {
                var setSignalOn = new SetSignalOnOffCommand();
                setSignalOn.Switch_value = on.Value;
                setSignalOn.Switch_id = Id;
                Execute(setSignalOn);
            }
        }

        private void SetChannelsOnOff(bool ch1On, bool ch2On)
        {
            var setChannelsOn = new SetChannelsOnOffCommand();
            setChannelsOn.Ch1On = ch1On;
            setChannelsOn.Ch2On = ch2On;
            Execute(setChannelsOn);
        }

        /// <summary>
        /// Channel 1 selects Generator1; any other channel number selects Generator2.
        /// </summary>
        private void SetGeneratorSignal(int channel, SignalType signalType)
        {
            var setGeneratorSignal = new SetGeneratorSignalTypeCommand();
            setGeneratorSignal.Generator_id = (channel == 1 ? GeneratorSelect.Generator1 : GeneratorSelect.Generator2);
            setGeneratorSignal.Signal_type = signalType;
            Execute(setGeneratorSignal);
        }

        private void SetAudiometerTestMode(AudiometerTestMode? testMode)
        {
            if (testMode != null)
            {
                var settingsCommand = new SetAudiometerTestModeCommand();
                settingsCommand.TestMode = testMode.Value;
                Execute(settingsCommand);
            }
        }

        /// <summary>
        /// SISI uses a 200/4800 on/off time and DLI uses 125/125. Any other mode leaves the
        /// command's default times; the settings handler calls this only for those two modes.
        /// </summary>
        private void SetSisiOrDliParameters(AudiometerTestMode testMode, short modSize)
        {
            var settingsCommand = new SetSisiOrDliParametersCommand();
            switch (testMode)
            {
                case AudiometerTestMode.SisiTest:
                    settingsCommand.OnTime = 200;
                    settingsCommand.OffTime = 4800;
                    break;
                case AudiometerTestMode.DliTest:
                    settingsCommand.OnTime = 125;
                    settingsCommand.OffTime = 125;
                    break;
            }
            settingsCommand.ModSize = modSize;

            Execute(settingsCommand);
        }

        private void SetMldParameters(MldPresentationMode? mldPresentationMode)
        {
            if (mldPresentationMode != null)
            {
                var mldCommand = new SetMldParametersCommand();
                mldCommand.MldPresentationMode = mldPresentationMode.Value;
                Execute(mldCommand);
            }
        }

        /// <summary>
        /// Picks the channel's signal source. Generator-based types first set the channel's
        /// generator signal, choosing the pulsed variant when presentType is Pulsed. Streaming
        /// types pick stream A when inputChannelNo is 1 and stream B otherwise.
        /// NarrowbandNoiseStimulus streams when StreamFresh is set and uses the generator
        /// otherwise. Any other type throws before a command is sent.
        /// </summary>
        private void SetSignalType(int channel, TSignalType signalType, short inputChannelNo, TPresentType presentType)
        {
            SourceId sourceId;
            switch (signalType)
            {
                case TSignalType.WavAudio:
                    sourceId = (inputChannelNo == 1) ? SourceId.SourceAudioStreamA : SourceId.SourceAudioStreamB;
                    break;
                case TSignalType.OperatorMicrophone:
                    sourceId = SourceId.OperatorMic;
                    break;
                case TSignalType.NarrowbandNoise:
                    SetGeneratorSignal(channel, SignalType.NarrowBandNoiseMasking);
                    sourceId = (channel == 1) ? SourceId.Generator1 : SourceId.Generator2;
                    break;
                case TSignalType.NarrowbandNoiseStimulus:
                    if (AlligatorSharedMembers.StreamFresh)
                    {
                        sourceId = inputChannelNo == 1 ? SourceId.AudioStreamAInputNoEq : SourceId.AudioStreamBInputNoEq;
                    }
                    else
                    {
                        if (presentType == TPresentType.Pulsed)
                        {
                            SetGeneratorSignal(channel, SignalType.NarrowBandNoiseStimulusPulsed);
                        }
                        else
                        {
                            SetGeneratorSignal(channel, SignalType.NarrowBandNoiseStimulus);
                        }
                        sourceId = (channel == 1) ? SourceId.Generator1 : SourceId.Generator2;
                    }
                    break;
                case TSignalType.SpeechNoise:
                    SetGeneratorSignal(channel, SignalType.SpeechNoise);
                    sourceId = (channel == 1) ? SourceId.Generator1 : SourceId.Generator2;
                    break;
                case TSignalType.WavNoAdaptiveEqAudio:
                case TSignalType.WavNoAdaptiveEqFreeSoundFieldAudio:
                case TSignalType.WavNoAdaptiveEqOneMeterAudio:
                    sourceId = inputChannelNo == 1 ? SourceId.AudioStreamAInputNoEq : SourceId.AudioStreamBInputNoEq;
                    break;
                case TSignalType.Cd:
                case TSignalType.File:
                    sourceId = inputChannelNo == 1 ? SourceId.SourceAudioStreamLeftA : SourceId.SourceAudioStreamLeftB;
                    break;
                case TSignalType.PureTone:
                    if (presentType == TPresentType.Pulsed)
                    {
                        SetGeneratorSignal(channel, SignalType.PureTonePulsed);
                    }
                    else
                    {
                        SetGeneratorSignal(channel, SignalType.PureTone);
                    }
                    sourceId = (channel == 1) ? SourceId.Generator1 : SourceId.Generator2;
                    break;
                case TSignalType.WarbleTone:
                    if (presentType == TPresentType.Pulsed)
                    {
                        SetGeneratorSignal(channel, SignalType.WarbleTonePulsed);
                    }
                    else
                    {
                        SetGeneratorSignal(channel, SignalType.WarbleTone);
                    }
                    sourceId = (channel == 1) ? SourceId.Generator1 : SourceId.Generator2;
                    break;
                case TSignalType.WbNoise:
                    SetGeneratorSignal(channel, SignalType.WideBandNoise);
                    sourceId = (channel == 1) ? SourceId.Generator1 : SourceId.Generator2;
                    break;
                default:
                    throw new ArgumentNullException("signalType");
            }

            // DSP firmware without no-EQ streaming gets the matching left stream instead. Example:
            // AudioStreamBInputNoEq becomes SourceAudioStreamLeftB.
            if (sourceId == SourceId.AudioStreamAInputNoEq || sourceId == SourceId.AudioStreamBInputNoEq)
            {
                if (!AlligatorSharedMembers.SupportsStreamingWithNoEq)
                {
                    OdsTrace.Instance.WriteVerbose("DSP Does not support " + sourceId);
                    sourceId = sourceId == SourceId.AudioStreamAInputNoEq
                                   ? SourceId.SourceAudioStreamLeftA
                                   : SourceId.SourceAudioStreamLeftB;
                }
            }
            var setChannelSource = new SetChannelSourceCommand { Channel = channel, Switch_id = sourceId };
            Execute(setChannelSource);
        }

        /// <summary>
        /// Groups signal outputs into device transducer ids. Bone outputs choose forehead or
        /// mastoid from the bone-conductor selection, whichever bone output was named. An unknown
        /// output throws ArgumentException.
        /// </summary>
        private ChannelTransducer SignalOutputToChannelTransducer(TSignalOutput signalOutput, BoneConductorSelection boneConductor)
        {
            switch (signalOutput)
            {
                case TSignalOutput.AcCap:
                case TSignalOutput.AcFont:
                case TSignalOutput.AcNormHum:
                    return ChannelTransducer.ACLowFreq;
                case TSignalOutput.BcForhead:
                case TSignalOutput.BcMastoid:
                case TSignalOutput.BcMatroid:
                    if (boneConductor == BoneConductorSelection.ForeHead)
                        return ChannelTransducer.BoneForehead;
                    return ChannelTransducer.BoneMastiod;
                case TSignalOutput.FfBoth:
                case TSignalOutput.FfFrontal:
                case TSignalOutput.FfSurround:
                    return ChannelTransducer.FreeField;
                case TSignalOutput.Ins1:
                case TSignalOutput.Ins2:
                case TSignalOutput.Ins3:
                    return ChannelTransducer.Insert;
                case TSignalOutput.NoSignal:
                    return ChannelTransducer.NoTransducer;
                case TSignalOutput.AcHigh:
                case TSignalOutput.AcExtHigh1:
                case TSignalOutput.AcExtHigh2:
                    return ChannelTransducer.ACHighFreq;
                default:
                    throw new ArgumentException("Not handled Signal output");
            }
        }

        /// <summary>
        /// Sends both channels' transducer and socket routing in one command. A side that is not
        /// left, right or binaural is routed to the left socket.
        /// </summary>
        protected virtual void SetTransducerAndRouting(IMeasCond measCond)
        {
            ChannelTransducer channel1Transducer = SignalOutputToChannelTransducer(measCond.SignalOutput1, measCond.BoneConductorSelection);
            ChannelTransducer channel2Transducer = SignalOutputToChannelTransducer(measCond.SignalOutput2, measCond.BoneConductorSelection);

            ChannelRouteId channel1Route;
            switch (MeasCondHelper.GetSide(measCond.SignalOutput1))
            {
                case EarStates.Left:
                    channel1Route = ChannelRouteId.RouteSignalToLeftSocket;
                    break;
                case EarStates.Right:
                    channel1Route = ChannelRouteId.RouteSignalToRightSocket;
                    break;
                case EarStates.Binaural:
                    channel1Route = ChannelRouteId.RouteSignalToBothSockets;
                    break;
                default:
                    channel1Route = ChannelRouteId.RouteSignalToLeftSocket;
                    break;
            }

            ChannelRouteId channel2Route;
            switch (MeasCondHelper.GetSide(measCond.SignalOutput2))
            {
                case EarStates.Left:
                    channel2Route = ChannelRouteId.RouteSignalToLeftSocket;
                    break;
                case EarStates.Right:
                    channel2Route = ChannelRouteId.RouteSignalToRightSocket;
                    break;
                case EarStates.Binaural:
                    channel2Route = ChannelRouteId.RouteSignalToBothSockets;
                    break;
                default:
                    channel2Route = ChannelRouteId.RouteSignalToLeftSocket;
                    break;
            }

            var setTransducerAndRouting = new SetChannelTransducerAndRoutingCommand();
            setTransducerAndRouting.Channel1_transducer_id = channel1Transducer;
            setTransducerAndRouting.Channel2_transducer_id = channel2Transducer;
            setTransducerAndRouting.Channel1_route_id = channel1Route;
            setTransducerAndRouting.Channel2_route_id = channel2Route;
            Execute(setTransducerAndRouting);
        }

        /// <summary>
        /// Turns speaker-selection flags into device speaker bits for channel 1, channel 2 and
        /// talkover. Example: Spkr1|Spkr3 becomes FreeFieldLeft|FreeFieldSocket3; no flags leaves
        /// None. Both channels are first switched to the multi-speaker free-field transducer, and
        /// then the speaker routing is sent.
        /// </summary>
        private void SetupMultiSpeaker(
            SpeakerSelection channel1SpeakerId,
            SpeakerSelection channel2SpeakerId,
            SpeakerSelection talkoverSpeakerId)
        {
            SpeakerSelection[] speakerSelection = new SpeakerSelection[3] { channel1SpeakerId, channel2SpeakerId, talkoverSpeakerId };

            SpeakerSelect[] result = new SpeakerSelect[3] { SpeakerSelect.None, SpeakerSelect.None, SpeakerSelect.None };
            for (int idx = 0; idx < 3; idx++)
            {
                if ((speakerSelection[idx] & SpeakerSelection.Spkr1) != 0)
                    result[idx] |= SpeakerSelect.FreeFieldLeft;
                if ((speakerSelection[idx] & SpeakerSelection.Spkr2) != 0)
                    result[idx] |= SpeakerSelect.FreeFieldRight;
                if ((speakerSelection[idx] & SpeakerSelection.Spkr3) != 0)
                    result[idx] |= SpeakerSelect.FreeFieldSocket3;
                if ((speakerSelection[idx] & SpeakerSelection.Spkr4) != 0)
                    result[idx] |= SpeakerSelect.FreeFieldSocket4;
                if ((speakerSelection[idx] & SpeakerSelection.Spkr5) != 0)
                    result[idx] |= SpeakerSelect.FreeFieldSocket5;
            }

            var transducerSelectCommand = new SetChannelTransducerAndRoutingCommand();
            transducerSelectCommand.Channel1_transducer_id = ChannelTransducer.FreeFieldMulti;
            transducerSelectCommand.Channel2_transducer_id = ChannelTransducer.FreeFieldMulti;
            transducerSelectCommand.Channel1_route_id = ChannelRouteId.RouteSignalToLeftSocket;
            transducerSelectCommand.Channel2_route_id = ChannelRouteId.RouteSignalToRightSocket;
            Execute(transducerSelectCommand);

            var speakerSelectCommand = new SetSpeakerRoutingCommand();
            speakerSelectCommand.Channel1_speaker_id = result[0];
            speakerSelectCommand.Channel2_speaker_id = result[1];
            speakerSelectCommand.Talkover_speaker_id = result[2];
            Execute(speakerSelectCommand);
        }

        /// <summary>
        /// Sent only when the value changed and the DSP version is above the threshold.
        /// </summary>
        protected virtual void SetUncorrelatedNoise(bool? On)
        {
            if (On != null && tokenHandler.sharedMembers.dspDevice.version > new Version("1.00.0127"))
            {
                var setStreamBandNoise = new SetUncorrelatedNoiseCommand();
                setStreamBandNoise.UncorrelatedNoise = On.Value;
                Execute(setStreamBandNoise);
            }
        }

        /// <summary>
        /// Sent only when the state changed and the DSP version is above the threshold.
        /// </summary>
        private void SetMeasurementState(MeasurementState? measurementState)
        {
            if (measurementState != null && tokenHandler.sharedMembers.dspDevice.version > new Version("1.00.0124"))
            {
                var msState = new SetMeasurementStateCommand();
                msState.MeasurementState = measurementState.Value;
                Execute(msState);
            }
        }

        /// <summary>
        /// Converts dB to tenths of dB: add 0.5 to the scaled value, then cast, which drops the
        /// fraction. Example: 12.34 dB gives 123.4 + 0.5 = 123.9, stored as 123.
        /// </summary>
        private static short To_dB10(double val_dB)
        {
            //when using round rounding occurs wrong
            //also Convert.ToInt(val_dB*10) does not correcttly round correct, e.g. 739.9999999999 -> rounds to 739
            return (short)(val_dB * 10 + 0.5);
        }

        /// <summary>
        /// Stores a channel's streaming offset in tenths of dB and returns true only if it changed.
        /// The channel's max level is shifted by old minus new offset. Example: offset 0 and new
        /// gain -6.0 dB give -60; the difference is 60, so a max level of 1200 becomes 1260. A null
        /// max level stays null. The variable named for channel 1 holds the value for either
        /// channel.
        /// </summary>
        private bool SetFakeOffset(double val_dB, Channel channel)
        {
            // Mark offset in device for correct level readings
            short new_fakeOffset1_dB10 = To_dB10(val_dB);

            if (channel == Channel.Ch1 && AlligatorSharedMembers.fakeOffset1 != new_fakeOffset1_dB10)
            {
                var channelMaxLevel = AlligatorSharedMembers.Channel1MaxLevel == null ? default(int?) : (int)AlligatorSharedMembers.Channel1MaxLevel;
                var difference = (short)(AlligatorSharedMembers.fakeOffset1 - new_fakeOffset1_dB10);
                // Ok, so some comamnds takes only effect if there is a change. Thus we need to temporarily change this counter in order for the command to be sent
                AlligatorSharedMembers.Channel1MaxLevel = channelMaxLevel == null ? default(short?) : (short)(channelMaxLevel + difference);
                AlligatorSharedMembers.fakeOffset1 = new_fakeOffset1_dB10;
                return true;
            }
            if (channel == Channel.Ch2 && AlligatorSharedMembers.fakeOffset2 != new_fakeOffset1_dB10)
            {
                var channelMaxLevel = AlligatorSharedMembers.Channel2MaxLevel == null ? default(int?) : (int)AlligatorSharedMembers.Channel2MaxLevel;
                var difference = (short)(AlligatorSharedMembers.fakeOffset2 - new_fakeOffset1_dB10);
                // Ok, so some comamnds takes only effect if there is a change. Thus we need to temporarily change this counter in order for the command to be sent
                AlligatorSharedMembers.Channel2MaxLevel = channelMaxLevel == null ? default(short?) : (short)(channelMaxLevel + difference);
                AlligatorSharedMembers.fakeOffset2 = new_fakeOffset1_dB10;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A channel streams for CD and the no-EQ wav types, and for narrowband noise stimulus only
        /// when StreamFresh is set. Every other signal type uses the device generators.
        /// </summary>
        private static bool UseStreaming(Channel channel, IMeasurementSettings meas, AlligatorSharedMembers sharedMembers)
        {
            bool useStreaming;
            IMeasCond measCond = meas.MeasCond;
            TSignalType signalType = (channel == Channel.Ch1) ? measCond.SignalType1 : measCond.SignalType2;
            switch (signalType)
            {
                case TSignalType.Cd:
                case TSignalType.WavNoAdaptiveEqAudio:
                case TSignalType.WavNoAdaptiveEqFreeSoundFieldAudio:
                case TSignalType.WavNoAdaptiveEqOneMeterAudio:
                    useStreaming = true;
                    break;
                case TSignalType.NarrowbandNoiseStimulus:
                    useStreaming = sharedMembers.StreamFresh;
                    break;
                default:
                    useStreaming = false;
                    break;
            }
            return useStreaming;
        }

        /// <summary>
        /// Applies a settings change to the device. Channels that will end up silent are muted
        /// first. Streaming offsets and sound setup are updated, then commands go out in a fixed
        /// order inside optional meta-command brackets. If the device reported settings meanwhile,
        /// levels are reconciled. Channels that should sound are then switched on, listeners are
        /// told, and the delayed streaming thread is started if needed.
        /// </summary>
        private void setMeasurementSettingsCommand_MeasurementSettingsChanged(object sender, MeasurementSettingsEventArgs e)
        {
            IDeltaMeasurementSettings delta = e.Delta;
            // The first change after a connect is applied as if every field changed.
            if (!_measurementSettingsSyncronized)
            {
                delta = new MeasurementSettings(e.Full);
                _measurementSettingsSyncronized = true;
            }

            //Force reverse to run after TalkForwardOn command
            SetChangedByDeviceFlag(false, "(1)");

            // The BeSetOn flags mean a field deciding that channel's on state changed. Despite
            // their names, the BeSetOff flags are true when the channel should end up sounding:
            // on, or stim-locked to the other channel being on, XOR reversed. Example: Channel1On
            // false with Channel1Reverse true gives true.
            bool mustChannelsBeSetOn = (delta.Channel1On != null || delta.Channel1Reverse != null || delta.StimLock != null || e.Full.StimLock && delta.Channel2On != null);
            bool mustChannelsBeSetOn_ch2 = (delta.Channel2On != null || delta.Channel2Reverse != null || delta.StimLock != null || e.Full.StimLock && delta.Channel1On != null);
            bool mustChannel1BeSetOff = (e.Full.Channel1On || (e.Full.StimLock && e.Full.Channel2On)) ^ e.Full.Channel1Reverse;
            bool mustChannel2BeSetOff = (e.Full.Channel2On || (e.Full.StimLock && e.Full.Channel1On)) ^ e.Full.Channel2Reverse;

            // Channels whose state changes and that end up silent are muted before the other
            // commands. Channels that end up sounding are switched on near the end of this method
            // instead. Only one branch of the chain runs.
            if (mustChannelsBeSetOn && mustChannelsBeSetOn_ch2
                && !mustChannel1BeSetOff && !mustChannel2BeSetOff)
            {
                SetChannelsOnOff(false, false);
            }
            else if (mustChannelsBeSetOn && !mustChannel1BeSetOff)
            {
                SetSignalOnOff(false, SwitchId.Chan1Signal);
            }
            else if (mustChannelsBeSetOn_ch2 && !mustChannel2BeSetOff)
            {
                SetSignalOnOff(false, SwitchId.Chan2Signal);
            }

            // Measurement setting does not fit into the streaming
            TSignalType prevStreamingSignalType = _currentSignalType;
            // Compared with the previous value so a burst test can skip re-setup of the sound
            // source when nothing stream-related changed.
            _currentSignalType = MeasCondHelper.ExtractStreamingSignalType(e.Full.MeasCond);

            if (e.Full.MeasCond.TestMode == AudiometerTestMode.StimulusBurstTest)
            {
                if (delta.StreamingCond.CdDrive == null && delta.StreamingCond.CdTrackIndex == null && delta.MeasCond.FileSelection == null && prevStreamingSignalType == _currentSignalType)
                {
                    // Speciale case, don't change anthing if streaming stuff is irrelevant.
                }
                else
                {
                    // File wins over CD when both channels name a source, because the File check
                    // runs second.
                    SoundSource soundSource = SoundSource.None;
                    if (e.Full.MeasCond.SignalType1 == TSignalType.Cd || e.Full.MeasCond.SignalType2 == TSignalType.Cd)
                    {
                        soundSource = SoundSource.AudioCd;
                    }
                    if (e.Full.MeasCond.SignalType1 == TSignalType.File || e.Full.MeasCond.SignalType2 == TSignalType.File)
                    {
                        soundSource = SoundSource.File;
                    }
                    
                    // With word lists in use, a file-selection change without a word-list name
                    // change is passed as no change of files.
                    bool fileschanged = true;
                    if (e.Full.UsingWordLists
                        && e.Delta.MeasCond.FileSelection != null
                        && e.Delta.MeasCond.WordListName==null)
                    {
                        fileschanged = false;
                    }

                    try
                    {
                        if (_audSoundControl != null)
                        {
                            _audSoundControl.ChangeSetup(soundSource,
                                                     e.Full.MeasCond.FileSelection,
                                                     e.Full.StreamingCond.CdDrive,
                                                     e.Full.StreamingCond.CdTrackIndex,
                                                     fileschanged);
                        }
                    }
                    catch(Exception exception)
                    {
                        OdsTrace.Instance.WriteError("audSoundControl.ChangeSetup throws: " + exception.Message);
                    }
                }
            }

            bool applyDelayedSettings = false;

            // Burst tests take no streaming offset and stop both driver streams. Otherwise each
            // streaming channel gets an offset from its stream gain, reading calibration if
            // needed, and other channels are reset to 0. Any changed offset triggers a level and
            // frequency correction of the full settings.
            if (e.Full.MeasCond.TestMode == AudiometerTestMode.StimulusBurstTest)
            {
                AlligatorSharedMembers.fakeOffset1 = 0;
                AlligatorSharedMembers.fakeOffset2 = 0;
                if (_audSoundControl != null)
                {
                    _audSoundControl.StopInstance("DriverStream1");
                    _audSoundControl.StopInstance("DriverStream2");
                }
            }
            else
            {
                bool fakeOffsetChanged = false;
                foreach (Channel ch in new List<Channel>{Channel.Ch1, Channel.Ch2})
                {
                    if (UseStreaming(ch, e.Full, AlligatorSharedMembers))
                    {
                        applyDelayedSettings = true;
                        double fakeOffset = GetFakeOffsetForDelayedStreamingSettings(e, ch);
                        fakeOffsetChanged |= SetFakeOffset(fakeOffset, ch);
                    }
                    else
                    {
                        SetFakeOffset(0, ch);
                    }
                }

                if (fakeOffsetChanged) // The issue might be that MeasurementSettingsCorrector.CorrectFreqAndLevel becomes ignorant if all fields are set to the correct streaming values, and tries to change them anyway.
                {
                    MeasurementSettings full = (MeasurementSettings)e.Full;
                    MeasurementSettingsCorrector.CorrectFreqAndLevel(full, full, new MeasurementSettings(false));
                }
            }

            // A free-field no-EQ wav channel with a change to its on state, output, type or
            // transducer re-runs the sound-status logic with the last stored statuses, which may
            // start a corrective settings thread.
            if ((e.Full.MeasCond.SignalType1 == TSignalType.WavNoAdaptiveEqFreeSoundFieldAudio
                 && (e.Delta.Channel1On != null || e.Delta.Channel1Reverse != null || e.Delta.MeasCond.SignalOutput1 != null || e.Delta.MeasCond.SignalType1 != null || e.Delta.MeasCond.TransType1 != null))
                || (e.Full.MeasCond.SignalType2 == TSignalType.WavNoAdaptiveEqFreeSoundFieldAudio
                 && (e.Delta.Channel2On != null || e.Delta.Channel2Reverse != null || e.Delta.MeasCond.SignalOutput2 != null || e.Delta.MeasCond.SignalType2 != null || e.Delta.MeasCond.TransType2 != null)))
            {
                tokenHandler_SoundStatusChanged(this, new SoundStatusEventArgs(tokenHandler.sharedMembers.soundStatus1, tokenHandler.sharedMembers.soundStatus2, 0));
            }

            if (AlligatorSettings.Default.UseMetaCommands)
            {
                Execute(new MetaCommandBegin());
            }

            // Setting audiometer test mode must be first command after data as part of logging to detect beginning of burst test pulses 
            if (tokenHandler.sharedMembers.dspDevice.version > new Version("1.00.0117"))
            {
                if (tokenHandler.sharedMembers.dspDevice.version > new Version("1.01.0031") || e.Full.MeasCond.TestMode != AudiometerTestMode.UnbalancedMasking)
                {
                    SetAudiometerTestMode(delta.MeasCond.TestMode);
                }
            }
            if (delta.MeasCond.SignalType1 != null || delta.MeasCond.InputChannelNo1 != null || delta.MeasCond.PresentType1 != null)
            {
                SetSignalType(1, e.Full.MeasCond.SignalType1, e.Full.MeasCond.InputChannelNo1, e.Full.MeasCond.PresentType1);
            }

            if (delta.MeasCond.SignalType2 != null || delta.MeasCond.InputChannelNo2 != null || delta.MeasCond.PresentType2 != null)
            {
                SetSignalType(2, e.Full.MeasCond.SignalType2, e.Full.MeasCond.InputChannelNo2, e.Full.MeasCond.PresentType2);
            }
            SetUncorrelatedNoise(delta.MeasCond.UncorrelatedNoise);

            // Routing is sent again for any routing-related change and goes through the
            // multi-speaker path when that mode is on.
            if (delta.MeasCond.SignalOutput1 != null || delta.MeasCond.TransType1 != null
                || delta.MeasCond.SignalOutput2 != null || delta.MeasCond.TransType2 != null
                || delta.MeasCond.UseMultiSpeaker != null
                || delta.MeasCond.SpeakerSelection1 != null || delta.MeasCond.SpeakerSelection2 != null || delta.MeasCond.SpeakerSelectionTalkOver != null
                || delta.MeasCond.BoneConductorSelection != null
                || delta.MeasCond.TestMode != null
                || delta.MeasCond.FrontBackSpeaker != null)
            {
                // Routing uses the full settings, so both channels are always sent together.
                if (e.Full.MeasCond.UseMultiSpeaker)
                {
                    SetupMultiSpeaker(e.Full.MeasCond.SpeakerSelection1, e.Full.MeasCond.SpeakerSelection2, e.Full.MeasCond.SpeakerSelectionTalkOver);
                }
                else
                {
                    SetTransducerAndRouting(e.Full.MeasCond);
                }
            }

            if (delta.MeasCond.InsertPhoneSelection != null)
            {
                SetSignalOnOff(e.Full.MeasCond.InsertPhoneSelection == InsertPhoneSelection.Mono,
                               SwitchId.ForceMonoInsert);
            }

            // Only the channel-1 warble and pulse values are sent, even when only channel-2 fields
            // changed.
            if (delta.MeasCond.WarbleModFreq1 != null || delta.MeasCond.WarbleModFreq2 != null
                || delta.MeasCond.WarbleModSize1 != null || delta.MeasCond.WarbleModSize2 != null
                || delta.MeasCond.PulseModFreq1 != null || delta.MeasCond.PulseModFreq2 != null)
            {
                if (tokenHandler.sharedMembers.dspDevice.version > new Version("1.00.0140")) //vn140 and up with quick presenrtation select
                {
                    SetWarbleAndPulseParameters(e.Full.MeasCond.WarbleModFreq1, e.Full.MeasCond.WarbleModSize1, e.Full.MeasCond.PulseModFreq1);
                }
            }

            // Levels are re-sent when mode or signal type changes too, since those can change
            // which generator values apply. Channel 2 is skipped when its output is NoSignal.
            if (delta.TonePoint.Intensity1 != null || delta.TonePoint.Freq1 != null 
                || delta.MeasCond.TestMode != null || delta.MeasCond.SignalType1 != null)
            {
                SetLevelAndFreq((int)e.Full.TonePoint.Intensity1, (short)e.Full.TonePoint.Freq1, GeneratorSelect.Generator1);
            }
            if (e.Full.MeasCond.SignalOutput2 != TSignalOutput.NoSignal)
            {
                if (delta.TonePoint.Intensity2 != null || delta.TonePoint.Freq2 != null
                    || delta.MeasCond.TestMode != null || delta.MeasCond.SignalType2 != null)
                {
                    SetLevelAndFreq((int)e.Full.TonePoint.Intensity2, (short)e.Full.TonePoint.Freq2, GeneratorSelect.Generator2);
                }
            }

            if (tokenHandler.sharedMembers.dspDevice.version > new Version("1.00.0124"))
            {
                if (delta.SisiPoint.ModSize != null || delta.DLIPoint.ModSize != null || delta.MeasCond.TestMode != null)
                {
                    if (e.Full.MeasCond.TestMode == AudiometerTestMode.DliTest 
                        || e.Full.MeasCond.TestMode == AudiometerTestMode.SisiTest)
                    {
                        var modSize = e.Full.MeasCond.TestMode == AudiometerTestMode.DliTest ? e.Full.DLIPoint.ModSize : e.Full.SisiPoint.ModSize;
                        SetSisiOrDliParameters(e.Full.MeasCond.TestMode, modSize);
                    }
                }
            }
            if (tokenHandler.sharedMembers.dspDevice.version > new Version("1.01.0032"))
            {
                SetMldParameters(delta.MldPoint.MldPresentationMode);
            }
            // Talkover is mixed when tone stimulation is allowed with talk forward, classic with
            // talk forward alone, and both switches off otherwise.
            if (delta.InterCom.AllowToneStimulation!=null || delta.InterCom.TalkForwardOn!=null)
            {
                if(e.Full.InterCom.AllowToneStimulation == true && e.Full.InterCom.TalkForwardOn == true)
                {
                    SetSignalOnOff(true, SwitchId.TalkoverMixed);
                }
                else if(e.Full.InterCom.TalkForwardOn == true)
                {
                    SetSignalOnOff(true, SwitchId.TalkoverClassic);
                }
                else
                {
                    SetSignalOnOff(false, SwitchId.TalkoverMixed);
                    SetSignalOnOff(false, SwitchId.TalkoverClassic);
                }
            }

            
            SetLevel(delta.InterCom.LineInLevelA, LevelControl.LineInA);
            SetLevel(delta.InterCom.LineInLevelB, LevelControl.LineInB);
            SetLevel(delta.InterCom.MicLevelHeadset, LevelControl.MicHs);
            SetLevel(delta.InterCom.MicLevelTable, LevelControl.MicTable);
            SetLevel(delta.InterCom.PatientResponseSignalLevel, LevelControl.PrSignal);
            if(delta.InterCom.MicrophoneSelection != null)
            {
                SetSignalOnOff(delta.InterCom.MicrophoneSelection == MicrophoneSelection.Desktop, SwitchId.UseDesktopMic);
            }
            SetLevel(delta.InterCom.MonitorLevel1, LevelControl.MonitorSpeakerA);
            SetLevel(delta.InterCom.MonitorLevel2, LevelControl.MonitorSpeakerB);
            // Any MonitorOn change turns on the monitor system, then the speaker for true or the
            // headset for false. Both are sent as on-switches; neither sends an off.
            if(delta.InterCom.MonitorOn!=null)
            {
                SetSignalOnOff(true, SwitchId.MonitorSystem);
                if(delta.InterCom.MonitorOn.Value)
                {
                    SetSignalOnOff(true, SwitchId.MonitorSpeaker);
                }
                else
                {
                    SetSignalOnOff(true, SwitchId.MonitorHeadset);
                }
            }
            SetSignalOnOff(delta.InterCom.MonitorOn1, SwitchId.MonitorCh1);
            SetSignalOnOff(delta.InterCom.MonitorOn2, SwitchId.MonitorCh2);
            SetLevel(delta.InterCom.StreamingLevelA, LevelControl.StreamingA);
            SetLevel(delta.InterCom.StreamingLevelB, LevelControl.StreamingB);
            SetLevel(delta.InterCom.TalkbackLevel, LevelControl.TalkBack);
            SetSignalOnOff(delta.InterCom.TalkbackOn, SwitchId.PatientMic);
            SetLevel(delta.InterCom.TalkForwardLevel, LevelControl.TalkForward);
            // One assistant flag drives both the assistant headset and the assistant talkover
            // switches.
            SetSignalOnOff(delta.InterCom.TalkToAssistantOn, SwitchId.AssistentHeadset);
            SetSignalOnOff(delta.InterCom.TalkToAssistantOn, SwitchId.TalkoverAssistant);
            SetMeasurementState(delta.State);
            if (tokenHandler.sharedMembers.dspDevice.version > new Version("1.03.0017"))
            {
                if (delta.PulseOnDuration != null || delta.PulseOffDuration != null)
                {
                    var cmd = new SetGeneratorPulsingDurationCommand();
                    cmd.PulsingOnDuration = e.Full.PulseOnDuration;
                    cmd.PulsingOffDuration = e.Full.PulseOffDuration;
                    Execute(cmd);
                }
            }
            if (tokenHandler.sharedMembers.dspDevice.version > new Version("1.03.0035"))
            {
                if (delta.StimulusDuration != null || delta.MeasCond.SignalType1 != null || delta.MeasCond.SignalType2 != null)
                {
                    var cmd = new SetGeneratorToneOnCommand();
                    // Only pure and warble tones take the requested stimulus duration; every other
                    // signal type is sent as Continuous.
                    cmd.StimulusDuration1 = e.Full.MeasCond.SignalType1 == TSignalType.PureTone || e.Full.MeasCond.SignalType1 == TSignalType.WarbleTone ? e.Full.StimulusDuration : StimulusDurationEnum.Continuous;
                    cmd.StimulusDuration2 = e.Full.MeasCond.SignalType2 == TSignalType.PureTone || e.Full.MeasCond.SignalType2 == TSignalType.WarbleTone ? e.Full.StimulusDuration : StimulusDurationEnum.Continuous;
                    Execute(cmd);
                }
            }
            if (delta.MeasCond.TestMode != null
                || delta.InterCom.TalkForwardOn != null || delta.MeasCond.SignalType1 != null || delta.MeasCond.SignalType2 != null)
            {
                var setVuMeterSubscriptonCommand = new SetVuMeterSubscriptonCommand();
                // Unlike EnableEvents, this path sends rate 0 when no VU case applies, turning the
                // subscription off.
                if (e.Full.MeasCond.TestMode == AudiometerTestMode.StimulusBurstTest
                    || e.Full.MeasCond.SignalType1 == TSignalType.OperatorMicrophone
                    || e.Full.MeasCond.SignalType2 == TSignalType.OperatorMicrophone
                    || e.Full.InterCom.TalkForwardOn == true)
                {
                    setVuMeterSubscriptonCommand.Event_freq = 25;
                }
                else
                {
                    setVuMeterSubscriptonCommand.Event_freq = 0;
                }
                setVuMeterSubscriptonCommand.TalkForwardOn = e.Full.InterCom.TalkForwardOn;
                Execute(setVuMeterSubscriptonCommand);
            }
            if (tokenHandler.sharedMembers.dspDevice.version > new Version("1.02.0004"))
            {
                SetSignalOnOff(delta.LevelLock, SwitchId.LevelLock);
            }
            if (delta.SoundcardMode!=null && tokenHandler.sharedMembers.dspDevice.version > new Version("1.03.0014"))
            {
                var cmd = new SetGeneratorSoundcardModeCommand();
                cmd.Enable = e.Full.SoundcardMode;
                Execute(cmd);
            }
            if (AlligatorSettings.Default.UseMetaCommands)
            {
                Execute(new MetaCommandEnd());
            }

            // If the device reported settings while the commands ran, its max levels are copied
            // into both full and delta. Intensities the device lowered are raised back to the
            // requested values where allowed, corrected, and re-sent; max levels are copied again
            // if the device reported once more. Intensities still above the device's current
            // levels are then clamped, corrected and re-sent, and any change is written into the
            // delta.
            if (GetChangedByDeviceFlag("(2)"))
            {
                var full = (MeasurementSettings)e.Full;
                var delt = (MeasurementSettings)e.Delta;
                delt.Channel1MaxLevel = full.Channel1MaxLevel = AlligatorSharedMembers.Channel1MaxLevel;
                delt.Channel2MaxLevel = full.Channel2MaxLevel = AlligatorSharedMembers.Channel2MaxLevel;
                delt.TalkForwardMaxLevel1 = full.TalkForwardMaxLevel1 = AlligatorSharedMembers.TalkForwardMaxLevel1;
                delt.TalkForwardMaxLevel2 = full.TalkForwardMaxLevel2 = AlligatorSharedMembers.TalkForwardMaxLevel2;

                var savedToneIntensity1 = full.TonePoint.Intensity1.Value;
                var savedToneIntensity2 = full.TonePoint.Intensity2.Value;
                var savedSpeechIntensity1 = full.SpeechPoint.Intensity1.Value;
                var savedTalkForwardLevel = full.InterCom.TalkForwardLevel.Value;
                // Example: requested 700, full now 650, and no 20 dB reset due, so full goes back
                // to 700 and is then limited by the correction below.
                if (e.Requested.TonePoint.Intensity1 != null && (int?)e.Requested.TonePoint.Intensity1 > full.TonePoint.Intensity1.Value && !MeasurementSettingsCorrector.ShouldLevelBeResetTo20dB(full, AlligatorSharedMembers.AlligatorMeasurementSettings, delt))
                {
                    full.TonePoint.Intensity1 = e.Requested.TonePoint.Intensity1;
                }
                if (e.Requested.SpeechPoint.Intensity1 != null && (int?)e.Requested.SpeechPoint.Intensity1 > full.SpeechPoint.Intensity1.Value && !MeasurementSettingsCorrector.ShouldLevelBeResetTo20dB(full, AlligatorSharedMembers.AlligatorMeasurementSettings, delt))
                {
                    full.SpeechPoint.Intensity1 = e.Requested.SpeechPoint.Intensity1;
                }
                // Channel-2 intensity -32767, the value SetLevelAndFreq sends as -200, is never
                // raised back.
                if (e.Requested.TonePoint.Intensity2 != null && (int?)full.TonePoint.Intensity2 != -32767 && (int?)e.Requested.TonePoint.Intensity2 > full.TonePoint.Intensity2.Value && !MeasurementSettingsCorrector.ShouldLevelBeResetTo20dB(full, AlligatorSharedMembers.AlligatorMeasurementSettings, delt))
                {
                    full.TonePoint.Intensity2 = e.Requested.TonePoint.Intensity2;
                }

                if (e.Requested.InterCom.TalkForwardLevel != null && (int?)e.Requested.InterCom.TalkForwardLevel > (int?)full.InterCom.TalkForwardLevel)
                {
                    full.InterCom.TalkForwardLevel = e.Requested.InterCom.TalkForwardLevel;
                }
                var toneIntensity1Change = savedToneIntensity1 != (int?)full.TonePoint.Intensity1;
                var toneIntensity2Change = savedToneIntensity2 != (int?)full.TonePoint.Intensity2;
                var talkForwardLevelChange = savedTalkForwardLevel != (int?)full.InterCom.TalkForwardLevel;
                var speechIntensity1Change = savedSpeechIntensity1 != (int?)full.SpeechPoint.Intensity1;

                if (toneIntensity1Change || toneIntensity2Change || talkForwardLevelChange || speechIntensity1Change)
                {
                    var deltaCorrected = new MeasurementSettings(false);
                    if (speechIntensity1Change) deltaCorrected.SpeechPoint.Intensity1 = full.SpeechPoint.Intensity1;
                    MeasurementSettingsCorrector.CorrectFreqAndLevel(full, full, deltaCorrected);

                    // Cleared so the check after the re-send shows only device reports caused by
                    // these level commands.
                    SetChangedByDeviceFlag(false, "(3)");

                    PossiblySetLevelsAndFrequencies(full, toneIntensity1Change, toneIntensity2Change, talkForwardLevelChange);
                    if (GetChangedByDeviceFlag("(4)"))
                    {
                        delt.Channel1MaxLevel = full.Channel1MaxLevel = AlligatorSharedMembers.Channel1MaxLevel;
                        delt.Channel2MaxLevel = full.Channel2MaxLevel = AlligatorSharedMembers.Channel2MaxLevel;
                        delt.TalkForwardMaxLevel1 = full.TalkForwardMaxLevel1 = AlligatorSharedMembers.TalkForwardMaxLevel1;
                        delt.TalkForwardMaxLevel2 = full.TalkForwardMaxLevel2 = AlligatorSharedMembers.TalkForwardMaxLevel2;
                    }
                }
                var intensity1 = full.TonePoint.Intensity1.Value;
                var intensity2 = full.TonePoint.Intensity2.Value;
                var tft_level = full.InterCom.TalkForwardLevel.Value;
                // The flag is read again for each clamp, so a report arriving between them takes
                // effect for the second.
                if (GetChangedByDeviceFlag("(5)") && intensity1 > AlligatorSharedMembers.currentLevel1)
                {
                    full.TonePoint.Intensity1 = AlligatorSharedMembers.currentLevel1;
                }
                if (GetChangedByDeviceFlag("(6)") && intensity2 > AlligatorSharedMembers.currentLevel2)
                {
                    full.TonePoint.Intensity2 = AlligatorSharedMembers.currentLevel2;
                }

                MeasurementSettingsCorrector.CorrectFreqAndLevel(full, full, new MeasurementSettings(false));
                PossiblySetLevelsAndFrequencies(full, intensity1 != (int?)full.TonePoint.Intensity1, intensity2 != (int?)full.TonePoint.Intensity2, tft_level != (int?)full.InterCom.TalkForwardLevel);
                PossiblyUpdateDeltaSettings(full, intensity1, intensity2, tft_level, delt);
            }

            // While delayed streaming is applying, the streaming thread switches channels on
            // itself after its streams start.
            if (!_delayedStreamingSettingsApplying)
            {
                if (mustChannelsBeSetOn && mustChannelsBeSetOn_ch2
                    && mustChannel1BeSetOff && mustChannel2BeSetOff)
                {
                    SetChannelsOnOff(true, true);
                }
                else if (mustChannelsBeSetOn && mustChannel1BeSetOff)
                {
                    SetSignalOnOff(true, SwitchId.Chan1Signal);
                }
                else if (mustChannelsBeSetOn_ch2 && mustChannel2BeSetOff)
                {
                    SetSignalOnOff(true, SwitchId.Chan2Signal);
                }
            }
            if (tokenHandler.sharedMembers.heartBeatTimeout)
            {
                EnableEvents();
            }
            // Raised after every command, so listeners see the full and delta as corrected above.
            if (MeasurementSettingsChanged != null)
                MeasurementSettingsChanged(this, e);

            // Started after listeners are told, so the stream work runs off this thread without
            // holding up the settings call.
            if (applyDelayedSettings)
            {
                ApplyDelayedStreamingSettings(e);
            }
        }

        /// <summary>
        /// Writes into the delta only the levels that differ from the values saved before the last
        /// correction.
        /// </summary>
        private void PossiblyUpdateDeltaSettings(MeasurementSettings fullSettings, short savedToneIntensity1, short savedToneIntensity2, short savedTalkForwardLevel, MeasurementSettings deltaSettings)
        {
            if (fullSettings.TonePoint.Intensity1 != (short?)savedToneIntensity1)
            {
                deltaSettings.TonePoint.Intensity1 = fullSettings.TonePoint.Intensity1;
            }
            if (fullSettings.TonePoint.Intensity2 != (short?)savedToneIntensity2)
            {
                deltaSettings.TonePoint.Intensity2 = fullSettings.TonePoint.Intensity2;
            }
            if (fullSettings.InterCom.TalkForwardLevel != (short?)savedTalkForwardLevel)
            {
                deltaSettings.InterCom.TalkForwardLevel = fullSettings.InterCom.TalkForwardLevel;
            }
        }

        /// <summary>
        /// Stores the latest args and marks work pending under the lock, and starts a worker only
        /// if none is running. Example: three changes while the worker is busy leave only the third
        /// args, which its loop picks up next.
        /// </summary>
        private void ApplyDelayedStreamingSettings(MeasurementSettingsEventArgs e)
        {
            lock (_delayedStreamingLock)
            {
                _delayedStreamingSettingsToApply = true;
                _delayedStreamingSettingsEventArgs = e;
                if (_delayedStreamingSettingsThread == null)
                {
                    _delayedStreamingSettingsThread = new Thread(DelayedStreamingSettings) { IsBackground = true, Name = "AlligatorDevice ApplyDelayedStreamingSettings" };
                    _delayedStreamingSettingsThread.Start();
                }
            }
        }

        /// <summary>
        /// Reads calibration for the stimulus socket first, even when the channel does not stream.
        /// It returns 0 for a non-streaming channel and the stream gain in dB otherwise.
        /// </summary>
        private double GetFakeOffsetForDelayedStreamingSettings(MeasurementSettingsEventArgs e, Channel channel)
        {
            TSignalType streamingSignalType = (channel == Channel.Ch1)
                                                  ? e.Full.MeasCond.SignalType1
                                                  : e.Full.MeasCond.SignalType2;
            var soc = MeasCondHelper.GetStimulusOutput(e.Full.MeasCond).SignalOutputToSocket(e.Full.MeasCond.BoneConductorSelection);

            GetToneAndSpeechCalibration((SocketId)soc);
            StreamSignal signal = new StreamSignal(streamingSignalType);
            if (!UseStreaming(channel, e.Full, AlligatorSharedMembers))
            {
                return 0d;
            }
            return signal.CalculateGain_dB(e.Full, AlligatorSharedMembers, channel);
        }

        /// <summary>
        /// Worker loop: while work is pending, it takes the latest args and prepares each channel's
        /// stream. Non-streaming channels stop their driver; a file that does not exist is reported
        /// only if a new file was needed. Otherwise the channel is muted once per run, waited on
        /// for 300 ms, restarted with a new gain, and timed. Levels are then re-sent, and channels
        /// that should sound are switched on unless newer args arrived.
        /// </summary>
        private void DelayedStreamingSettings()
        {
            try
            {
                bool ch1OnChange = false;
                bool ch2OnChange = false;
                double? fakeoffset1 = null;
                double? fakeoffset2 = null;
                MeasurementSettingsEventArgs e = null;
                int cnt = 0;
                while (_delayedStreamingSettingsToApply)
                {
                    lock (_delayedStreamingLock)
                    {
                        _delayedStreamingSettingsToApply = false;
                        e = _delayedStreamingSettingsEventArgs;
                    }
                    cnt++;
                    var mustChannel1BeSetOn = (e.Full.Channel1On || (e.Full.StimLock && e.Full.Channel2On)) ^ e.Full.Channel1Reverse;
                    var mustChannel2BeSetOn = (e.Full.Channel2On || (e.Full.StimLock && e.Full.Channel1On)) ^ e.Full.Channel2Reverse;
                    foreach (var channel in new List<Channel>{Channel.Ch1, Channel.Ch2})
                    {
                        var streamingDriver = _audSoundControl.Instance(channel == Channel.Ch1 ? "DriverStream1" : "DriverStream2");
                        // Channel 1 plays left on mix A and right on mix B; channel 2 swaps them.
                        streamingDriver.MixA = (channel == Channel.Ch1 ? StereoMix.Left : StereoMix.Right);
                        streamingDriver.MixB = (channel == Channel.Ch2 ? StereoMix.Left : StereoMix.Right);

                        var streamingSignalType = (channel == Channel.Ch1)
                                             ? e.Full.MeasCond.SignalType1
                                             : e.Full.MeasCond.SignalType2;
                        var soc = MeasCondHelper.GetStimulusOutput(e.Full.MeasCond).SignalOutputToSocket(e.Full.MeasCond.BoneConductorSelection);
                        StreamSignal signal = new StreamSignal(streamingSignalType);
                        var needNewFile = signal.NeedNewStream(e.Full, e.Delta, channel, streamingDriver);
                        // A signal-type change always counts as needing a new stream file.
                        needNewFile |= (channel == Channel.Ch1 ? e.Delta.MeasCond.SignalType1!=null : e.Delta.MeasCond.SignalType2!=null);

                        if (!UseStreaming(channel, e.Full, AlligatorSharedMembers))
                        {
                            if (streamingDriver.State != PlayState.Idle)
                            {
                                OdsTrace.Instance.WriteVerbose("DelayedStreamingSettings Do not use streaming - stopping streaming for " + channel + "(" + Path.GetFileName(streamingDriver.FileSelection) + ")");
                                streamingDriver.Stop();
                                streamingDriver.FileSelection = null;
                            }
                            continue;
                        }
                        var file = signal.FilePath(e.Full);
                        if (file == null || !File.Exists(file))
                        {
                            if (needNewFile)
                            {
                                if(streamingSignalType == TSignalType.NarrowbandNoiseStimulus)
                                    OnErrorReceived(new InformativeException(Resources.TenFileMissing), false);
                                else
                                    OnErrorReceived(new DeviceException("DelayedStreamingSettings Sound file not found: " + file), false);
                            }
                            continue;
                        }

                        if (needNewFile || (streamingDriver.State != PlayState.Idle))
                        {
                            _delayedStreamingSettingsApplying = true;  // this parameter is set like this, causing the - rather obscure - strange behavior that fakeoffset influences DelayedStreamingSettings.  
                            GetToneAndSpeechCalibration((SocketId)soc);

                            // Each channel is muted only once per worker run; the other channel's
                            // flag keeps it on only if it should sound and has not itself been
                            // muted yet.
                            if (channel == Channel.Ch1 && mustChannel1BeSetOn && !ch1OnChange)
                            {
                                SetChannelsOnOff(false, mustChannel2BeSetOn && !ch2OnChange);
                                ch1OnChange = true;
                                System.Threading.Thread.Sleep(300);
                            }
                            if (channel == Channel.Ch2 && mustChannel2BeSetOn && !ch2OnChange)
                            {
                                SetChannelsOnOff(mustChannel1BeSetOn && !ch1OnChange, false);
                                ch2OnChange = true;
                                System.Threading.Thread.Sleep(300);
                            }
                            streamingDriver.Stop();
                            var gain = signal.SetupAndCalculateGain_dB(e.Full, AlligatorSharedMembers, channel, streamingDriver);
                            if (channel == Channel.Ch1)
                            {
                                fakeoffset1 = gain;
                            }
                            else
                            {
                                fakeoffset2 = gain;
                            }
                            OdsTrace.Instance.WriteVerbose("DelayedStreamingSettings " + channel + " Started streaming. File = " + Path.GetFileName(streamingDriver.FileSelection) + " fakeoffset Gain [dB] = " + gain.ToString("F1"));
                            streamingDriver.PlaySync();
                            _delayedStreamingPlayStarted = Stopwatch.StartNew();
                        }
                    }
                }

                // Only the presence of a gain matters here. SetLevelAndFreq reads the offsets that
                // SetFakeOffset stored in shared members.
                if (fakeoffset1.HasValue || fakeoffset2.HasValue) // do recalibration
                {
                    // Restore current level after stream start
                    var full = new MeasurementSettings(e.Full);
                    var deltaCorrected = new MeasurementSettings(false);

                    if (fakeoffset1.HasValue)
                    {
                        deltaCorrected.TonePoint.Intensity1 = full.TonePoint.Intensity1;
                        SetLevelAndFreq((int)full.TonePoint.Intensity1, (short)full.TonePoint.Freq1, GeneratorSelect.Generator1);
                    }
                    if (fakeoffset2.HasValue)
                    {
                        deltaCorrected.TonePoint.Intensity2 = full.TonePoint.Intensity2;
                        SetLevelAndFreq((int)full.TonePoint.Intensity2, (short)full.TonePoint.Freq2, GeneratorSelect.Generator2);
                    }

                    var mustChannel1BeSetOn = MeasCondHelper.IsChannelOn(e.Full, Channel.Ch1);
                    var mustChannel2BeSetOn = MeasCondHelper.IsChannelOn(e.Full, Channel.Ch2);
                    
                    if (mustChannel1BeSetOn || mustChannel2BeSetOn)
                    {
                        MaybeWaitForDelayedStreaming();
                    }

                    // If newer args arrived during the wait, channels stay muted; the lock block
                    // below starts another run for those args.
                    if (!_delayedStreamingSettingsToApply)
                    {
                        e = _delayedStreamingSettingsEventArgs;
                        mustChannel1BeSetOn = MeasCondHelper.IsChannelOn(e.Full, Channel.Ch1);
                        mustChannel2BeSetOn = MeasCondHelper.IsChannelOn(e.Full, Channel.Ch2);

                        if (mustChannel1BeSetOn && mustChannel2BeSetOn)
                        {
                            SetChannelsOnOff(true, true);
                        }
                        else if (mustChannel1BeSetOn)
                        {
                            SetSignalOnOff(true, SwitchId.Chan1Signal);
                        }
                        else if (mustChannel2BeSetOn)
                        {
                            SetSignalOnOff(true, SwitchId.Chan2Signal);
                        }
                    }
                }
                // The thread reference is cleared under the lock, so ApplyDelayedStreamingSettings
                // can start a new worker for work that arrived late.
                lock (_delayedStreamingLock)
                {
                    _delayedStreamingSettingsApplying = false;
                    _delayedStreamingSettingsThread = null;
                    if (_delayedStreamingSettingsToApply)
                    {
                        ApplyDelayedStreamingSettings(_delayedStreamingSettingsEventArgs);
                    }
                }
            }
            catch (Exception exc)
            {
                OdsTrace.Instance.WriteError("DelayedStreamingSettings Exception: " + exc.Message);
                // After a failure the pending flag is left as it is; the next
                // ApplyDelayedStreamingSettings call starts a new worker.
                lock (_delayedStreamingLock)
                {
                    _delayedStreamingSettingsApplying = false;
                    _delayedStreamingSettingsThread = null;
                }
            }
        }

        /// <summary>
        /// Gives a newly started stream time before channels are unmuted. Under 100 ms since the
        /// start, it sleeps 100 ms; otherwise it clears the stopwatch so later calls return at
        /// once. Example: started 30 ms ago logs 70 and sleeps 100.
        /// </summary>
        private void MaybeWaitForDelayedStreaming()
        {
            if (_delayedStreamingPlayStarted == null)
                return;

            var wait = (int)(100 - _delayedStreamingPlayStarted.ElapsedMilliseconds);
            if (wait > 0)
            {
                OdsTrace.Instance.WriteVerbose("DelayedStreamingSettings Sleeping before unmuting [ms]: " + wait);
                System.Threading.Thread.Sleep(100);
            }
            else
            {
                _delayedStreamingPlayStarted = null;
            }
        }

        /// <summary>
        /// Streaming signal type from the previous settings change, compared with the new one in
        /// burst tests.
        /// </summary>
        private TSignalType _currentSignalType;
        /// <summary>
        /// Latest args waiting for the worker; read and written under _delayedStreamingLock.
        /// </summary>
        private MeasurementSettingsEventArgs _delayedStreamingSettingsEventArgs;
        private Thread _delayedStreamingSettingsThread;
        private readonly object _delayedStreamingLock = new object();
        private bool _delayedStreamingSettingsToApply;
        /// <summary>
        /// True while the worker is restarting streams; SetLevelAndFreq and the settings handler
        /// check it.
        /// </summary>
        private bool _delayedStreamingSettingsApplying;
        /// <summary>
        /// Time since the last stream start; null once MaybeWaitForDelayedStreaming finds 100 ms
        /// have passed.
        /// </summary>
        private Stopwatch _delayedStreamingPlayStarted;
        public event EventHandler<MeasurementSettingsEventArgs> MeasurementSettingsChanged;

        /// <summary>
        /// One object reused for every DeviceInfo call, so a caller holding an earlier reference
        /// sees later updates.
        /// </summary>
        private readonly Device _info = new Device();
        public override Device DeviceInfo
        {
            // Fills the name and serial number, then takes the latest calibration date across all
            // known transducers. It starts from DateTime(0), the smallest value, so any real date
            // replaces it.
            get
            {
                _info.Name = displayName;
                _info.SerialNumber = tokenHandler.sharedMembers.silabsDevice.SerialNo;
                _info.DateOfLastCalibration = new DateTime(0);
                foreach (Transducers trans in Enum.GetValues(typeof(Transducers)))
                {
                    if (tokenHandler.sharedMembers.transducerInfo.ContainsKey(trans))
                    {
                        if (tokenHandler.sharedMembers.transducerInfo[trans].CalibrationDate
                            > _info.DateOfLastCalibration)
                        {
                            _info.DateOfLastCalibration = tokenHandler.sharedMembers.transducerInfo[trans].CalibrationDate;
                        }
                    }
                }
                return _info;
            }
        }

        /// <summary>
        /// Drops the update object so the next connect builds one for the new options' port.
        /// </summary>
        public override void SetOptionsWithCasting(object options)
        {
            if (Silabs_Update != null)
            {
                Silabs_Update.UpgradeProgressChanged -= upgradeFirmware_UpgradeProgressChanged;
                Silabs_Update = null;
            }
            base.SetOptionsWithCasting(options);
        }

        /// <summary>Gets or sets value indicating if errors of type: "ERROR_WRONG_EEPROM_CRC" "ERROR_INTERNAL_FLASH_CRC" "ERROR_CORE_APP_CRC" shall be ignored</summary>
        public bool IgnoreAllRdyInrIneErrors
        {
            get { return tokenHandler.ignoreAllRdyInrIneErrors; }
            set { tokenHandler.ignoreAllRdyInrIneErrors = value; }
        }

        /// <summary>Gets or sets value indicating if errors of type: "EEPROM CRC check failed" shall be ignored</summary>
        public bool IgnoreEepromCRCerrors
        {
            get { return tokenHandler.ignoreEepromCRCerrors; }
            set { tokenHandler.ignoreEepromCRCerrors = value; }
        }

        /// <summary>
        /// ISetMeasurementSettingsCommand is the one capability declared before any device is
        /// connected.
        /// </summary>
        protected override void DefineStaticCapabilities(Dictionary<Type, bool> staticCapabilities)
        {
            
            staticCapabilities.Add(typeof(ISetMeasurementSettingsCommand), true);
        }

        public override Array GetPortOptions()
        {
            return new[]
                       {
                           new SilabsPortOptions {DeviceName = "Alligator", ProductId = Alligator_USB_PID}
                       };
        }

        /// <summary>
        /// Returns a new AlligatorDevice with the public constructor's defaults, unless a subclass
        /// overrides this.
        /// </summary>
        public override IAudDevice<SilabsPortOptions> CreateNewInstance()
        {
            return new AlligatorDevice();
        }

        public AlligatorSharedMembers AlligatorSharedMembers
        {
            get
            {
                return tokenHandler.sharedMembers;
            }
        }

        public bool IsAstera
        {
            get { return Options.ProductId == Alligator_USB_PID; }
        }
        
        /// <summary>
        /// True for the base product id when the hardware version is not below 7.
        /// </summary>
        public bool IsAstera2
        {
            get { return IsAstera && !(AlligatorSharedMembers.HardwareVersion < 7); }
        }

        /// <summary>
        /// Sound control is released first, so its streams and handlers are gone before base
        /// disposal closes the port.
        /// </summary>
        protected override void Dispose(bool disposingParam)
        {
            ReleaseSoundControl();
            base.Dispose(disposingParam);
        }
    }
}
