/*
 * Drives a serial-port audiometer. It opens the port and runs a handshake of commands. It then
 * registers the command services that the reported brand and firmware version allow, polls the
 * device on a timer, and turns parsed device tokens into public events. Port events feed bytes
 * into a lazily built receive buffer. The buffer's token handler calls back here to complete the
 * reply wait in Execute, or to raise settings, data, VU and patient events. Execute serializes
 * commands under one lock and blocks on a shared reply event. Connect must run before any command,
 * because polling and the command services only exist after the handshake in Port_ConnectedChanged
 * succeeds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Timers;
using IxbeVel.MeasurementMetaData;
using BriteMex.Data.Audiogram;
using BriteMex.Drivers;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Itera.Properties;
using BriteMex.Plugin.Aud.Data.Serial;
using System.ComponentModel;
using Timer=System.Timers.Timer;
using TraceLevel = System.Diagnostics.TraceLevel;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Aud.Data
{
   /// <summary>
   /// Audiometer device bound to SerialPortOptions, holding all per-connection state in the fields
   /// below.
   /// </summary>
   public sealed class IteraDevice : AudDevice<SerialPortOptions>
   {
      /// <summary>
      /// Reused on every DeviceInfo read and overwritten each time, so callers share one instance.
      /// </summary>
      private readonly Device _info = new Device();

      /// <summary>
      /// Execute sets this before it writes a command. Each reply handler clears it and signals
      /// _gotReply. While it is false, replies count as unexpected.
      /// </summary>
      private bool _waitingForReply;
      /// <summary>
      /// Becomes true only at the end of a successful handshake. CleanUp and Disconnect clear it,
      /// and Connected reports it.
      /// </summary>
      private bool _deviceConnected;

      /// <summary>
      /// Execute resets and waits on this event. The ack, data and error reply handlers signal it.
      /// </summary>
      private ManualResetEvent _gotReply;
      /// <summary>
      /// ConnectAsync resets this event and OnConnectCompleted sets it once completion has been
      /// reported.
      /// </summary>
      private ManualResetEvent _connectionComplete;

      /// <summary>
      /// Parses device tokens and holds the shared state (sharedMembers, measCond, points) that
      /// commands and settings snapshots read.
      /// </summary>
      private readonly TokenHandlers _tokenHandler;
      /// <summary>
      /// Created on the first handshake and kept until disposal or SetOptionsWithCasting. Its
      /// progress events switch port processing and polling.
      /// </summary>
      private UpgradeFirmware _upgradeFirmware;
      /// <summary>
      /// While false, Port_DataReady does not hand incoming bytes to the receive buffer.
      /// </summary>
      private bool _enablePortProcessing;
      /// <summary>
      /// Holds the failure caught in Port_ConnectedChanged. Connect rethrows it, and
      /// OnConnectCompleted reports it when the port gave no error of its own.
      /// </summary>
      private Exception _connectError;
      private Timer _timer; // the timer to do commands of device
      /// <summary>
      /// Incremented once per poll tick. Starting at -1 makes the first tick count 0.
      /// </summary>
      internal int PollCount = -1;
      private SerialPort _serialPort;
      private IAudPort<SerialPortOptions> _port;
      /// <summary>
      /// Set at the start of Dispose. Handlers check it and drop events during teardown.
      /// </summary>
      private Boolean _disposing;
      /// <summary>
      /// One-shot delay timer that collapses bursts of settings-change tokens into one
      /// OnMeasurementSettingsChanged call.
      /// </summary>
      private Timer _measurementSettingChangedTimer;
      /// <summary>
      /// Guards the check-then-enable of the delay timer against its own elapsed handler.
      /// </summary>
      private readonly Object _timerSync = new Object();
      /// <summary>
      /// Test mode seen on the previous settings call. It is used to detect entering or leaving
      /// speech measurement.
      /// </summary>
      private AudiometerTestMode _lastTestId;
      /// <summary>
      /// Set once an XMIT command has been written. The next ACK while waiting then sets
      /// _xmitHasBeenAcknowledged, which the delay timer requires before it raises anything.
      /// </summary>
      private Boolean _xmitHasBeenSent;
      private Boolean _xmitHasBeenAcknowledged;
      /// <summary>
      /// One instance for the device's lifetime. Its change event is wired in CreateReceiveBuffer,
      /// and the same object is registered as a service on each connection.
      /// </summary>
      private readonly SetSpeechMeasurementTypeCommand _setSpeechMeasurementTypeCommand;
      private ReceiveBuffer _receiveBuffer;
      /// <summary>
      /// Number of delay-timer handlers currently running, updated with Interlocked.
      /// </summary>
      private Int32 _insideTimerTick;

      /// <summary>
      /// Re-entry guard for the poll handler. A tick that finds it above zero returns immediately.
      /// </summary>
      internal int InsidePolling;
      /// <summary>
      /// Set by ConnectAsyncCancel and read only when the worker builds its completion arguments,
      /// as the Cancelled flag.
      /// </summary>
      private volatile bool connectAborted;
      private volatile bool _isBusy;
      /// <summary>
      /// Depth of private Execute calls. It is used only to warn that a second caller will block on
      /// thisLock.
      /// </summary>
      internal int Inside;
      /// <summary>
      /// Previous settings snapshot, used to compute the delta on the next change.
      /// </summary>
      private MeasurementSettings _lastSettings;
      /// <summary>
      /// Serializes private Execute and the timer disable during firmware upgrade progress.
      /// </summary>
      private Object thisLock = new object();

      /// <summary>
      /// Builds wait handles and both timers from IteraSettings. Both timers are one-shot
      /// (AutoReset false) and stay stopped here: polling starts only after a successful handshake,
      /// and the delay timer starts only on a settings token.
      /// </summary>
      public IteraDevice()
      {
         OdsTrace.Instance.WriteVerbose("Constructing IteraDevice");

         IgnoreFwNAK = false;
         _tokenHandler = new TokenHandlers();
         _gotReply = new ManualResetEvent(false);
         _connectionComplete = new ManualResetEvent(false);
         _timer = new Timer(IteraSettings.Default.PollingInterval);
         _timer.Elapsed += timer_Elapsed;
         _timer.AutoReset = false;

         _measurementSettingChangedTimer = new Timer(IteraSettings.Default.MeasurementSettingsChangedDelay);
         _measurementSettingChangedTimer.Elapsed += measurementSettingsChangedTimer_Elapsed;
         _measurementSettingChangedTimer.AutoReset = false;

         SimulateDevice = IteraSettings.Default.SimulateDevice;

         _setSpeechMeasurementTypeCommand = new SetSpeechMeasurementTypeCommand(
            _tokenHandler.sharedMembers,
            _tokenHandler.measCond,
            _tokenHandler.tonePoint,
            _tokenHandler.speechPoint,
            _tokenHandler.interCom);
      }
      /// <summary>
      /// Creates a SerialPort on first use and hands back the same one afterwards. Once disposal
      /// has begun it throws ObjectDisposedException instead.
      /// </summary>
      private IAudPort<SerialPortOptions> Port
      {
         get
         {
            if (_disposing)
               throw new ObjectDisposedException(ToString());
            if (_port == null)
            {
               _serialPort = new SerialPort();
               _port = _serialPort;
            }
            if (_port == null)
               throw new InvalidOperationException(DeviceErrors.PortNotAvailable);
            return _port;
         }
      }
      /// <summary>
      /// Writes a trace line only when the value actually changes.
      /// </summary>
      private bool EnablePortProcessing
      {
         get { return _enablePortProcessing; }
         set
         {
            if (_enablePortProcessing != value)
            {
               if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
                  WriteVerbose(value ? "Enable port processing" : "Disable port processing");
               _enablePortProcessing = value;
            }
         }
      }
      /// <summary>
      /// First access builds the buffer through CreateReceiveBuffer, which is also where the token
      /// handler events get subscribed.
      /// </summary>
      private ReceiveBuffer ReceiveBuffer
      {
         [System.Diagnostics.DebuggerStepThrough]
         get
         {
            if (_receiveBuffer == null)
            {
               CreateReceiveBuffer();
            }
            return _receiveBuffer;
         }
      }
      /// <summary>
      /// Subscribes every token handler event before the buffer exists, so the first token the
      /// buffer parses already reaches these handlers. The ShowVuEvents setting is passed through
      /// to the buffer.
      /// </summary>
      private void CreateReceiveBuffer()
      {
         _tokenHandler.MeasurementSettingsChanged += tokenHandler_MeasurementSettingsChanged;
         _tokenHandler.GotAcknowledgeReply += tokenHandler_GotAckReply;
         _tokenHandler.GotDataReply += tokenHandler_GotDataReply;
         _tokenHandler.GotErrorReply += tokenHandler_GotErrorReply;
         _tokenHandler.PatientResponse += tokenHandler_PatientResponse;
         _tokenHandler.VuData += tokenHandler_VuData;
         _tokenHandler.MeasurementDataChanged += (e, m) => OnMeasurementDataChanged();
         _tokenHandler.ClientChanged += tokenHandler_ClientChanged;
         _setSpeechMeasurementTypeCommand.MeasurementSettingsChanged +=
            setSpeechMeasurementTypeCommand_MeasurementSettingsChanged;
         _receiveBuffer = new ReceiveBuffer(_tokenHandler, IteraSettings.Default.ShowVuEvents);
      }
      /// <summary>
      /// Changes coming from the speech type command skip the delay timer and build a settings
      /// snapshot at once.
      /// </summary>
      private void setSpeechMeasurementTypeCommand_MeasurementSettingsChanged(object sender, EventArgs e)
      {
         OnMeasurementSettingsChanged();
      }
      /// <summary>
      /// Called from Dispose. It detaches token events, stops polling, drops the upgrade object,
      /// then stops and disposes both timers and closes both wait handles, nulling each field
      /// afterwards.
      /// </summary>
      private void DisposeReceiveBuffer()
      {
         _tokenHandler.MeasurementDataChanged -= (e, m) => OnMeasurementDataChanged();
         _tokenHandler.MeasurementSettingsChanged -= tokenHandler_MeasurementSettingsChanged;
         _tokenHandler.GotAcknowledgeReply -= tokenHandler_GotAckReply;
         _tokenHandler.GotDataReply -= tokenHandler_GotDataReply;
         _tokenHandler.GotErrorReply -= tokenHandler_GotErrorReply;
         _tokenHandler.PatientResponse -= tokenHandler_PatientResponse;
         _tokenHandler.VuData -= tokenHandler_VuData;
         _tokenHandler.ClientChanged -= tokenHandler_ClientChanged;
         _setSpeechMeasurementTypeCommand.MeasurementSettingsChanged -= tokenHandler_MeasurementSettingsChanged;
         CleanUp();
         if (_upgradeFirmware != null)
         {
            _upgradeFirmware.UpgradeProgressChanged -= upgradeFirmware_UpgradeProgressChanged;
            _upgradeFirmware = null;
         }
         if (_timer != null)
         {
            _timer.Enabled = false;
            _timer.Elapsed -= timer_Elapsed;
            _timer.Dispose();
            _timer = null;
         }
         if (_measurementSettingChangedTimer != null)
         {
            _measurementSettingChangedTimer.Enabled = false;
            _measurementSettingChangedTimer.Elapsed -= measurementSettingsChangedTimer_Elapsed;
            _measurementSettingChangedTimer.Dispose();
            _measurementSettingChangedTimer = null;
         }
         if (_connectionComplete != null)
         {
            _connectionComplete.Close();
            _connectionComplete = null;
         }
         if (_gotReply != null)
         {
            _gotReply.Close();
            _gotReply = null;
         }
      }
      /// <summary>
      /// Trace helpers that append the port options, or "null" before a port exists.
      /// </summary>
      private void WriteError(string str)
      {
         if (_port != null)
            OdsTrace.Instance.WriteError(str + " Port=" + _port.Options);
         else
            OdsTrace.Instance.WriteError(str + " Port=null");
      }
      private void WriteWarning(string str)
      {
         if (_port != null)
            OdsTrace.Instance.WriteWarning(str + " Port=" + _port.Options);
         else
            OdsTrace.Instance.WriteWarning(str + " Port=null");
      }
      private void WriteVerbose(string str)
      {
         if (_port != null)
            OdsTrace.Instance.WriteVerbose(str + " Port=" + _port.Options);
         else
            OdsTrace.Instance.WriteVerbose(str + " Port=null");
      }

      /// <summary>
      /// Stops polling and marks the device disconnected. The port itself is left untouched.
      /// </summary>
      private void CleanUp()
      {
         if (_timer != null)
            _timer.Enabled = false;
         _deviceConnected = false;
      }
      /// <summary>
      /// Runs when the delay after a settings token elapses. Nothing is raised until an XMIT has
      /// been acknowledged, or when disposing or not connected. If another run is still inside
      /// (count above 1), the timer is re-armed and this run leaves. Example: run A is inside
      /// OnMeasurementSettingsChanged with count 1; run B raises it to 2, re-arms, and the finally
      /// lowers it back to 1.
      /// </summary>
      private void measurementSettingsChangedTimer_Elapsed(object sender, ElapsedEventArgs e)
      {
         try
         {
            _measurementSettingChangedTimer.Enabled = false;
            Interlocked.Increment(ref _insideTimerTick);
            if (!_xmitHasBeenAcknowledged)
            {
               OdsTrace.Instance.WriteVerbose(
                  "measurementSettingsChangedTimer_Elapsed says: XMIT has not been acknowledged. I'm out of here.");
               return;
            }
            if (_disposing || !_deviceConnected)
               return;
            lock (_timerSync)
            {
               if (_insideTimerTick > 1)
               {
                  _measurementSettingChangedTimer.Enabled = true;
                  OdsTrace.Instance.WriteVerbose("MeasurementSettingsChangedTimer reset");
                  return;
               }
            }
            OdsTrace.Instance.WriteVerbose("MeasurementSettingsChangedTimer Begin");
            OnMeasurementSettingsChanged();
            OdsTrace.Instance.WriteVerbose("MeasurementSettingsChangedTimer End");
         }
         catch (Exception ex)
         {
            MyOnErrorReceived(ex);
         }
         finally
         {
            Interlocked.Decrement(ref _insideTimerTick);
         }
      }
      /// <summary>
      /// Starts the delay only when it is not already running. Later tokens in a burst do not push
      /// it back, so one snapshot follows a fixed delay after the first change.
      /// </summary>
      private void tokenHandler_MeasurementSettingsChanged(object sender, EventArgs e)
      {
         lock (_timerSync)
         {
            if (_measurementSettingChangedTimer.Enabled)
               return;
            _measurementSettingChangedTimer.Enabled = true;
         }
      }
      private void tokenHandler_ClientChanged(string e)
      {
         OnClientChanged(e);
      }
      /// <summary>
      /// During a wait, an error reply just completes it, and Execute then reads lastErrorID to
      /// decide what to throw. Outside a wait, it is reported as an error event.
      /// </summary>
      private void tokenHandler_GotErrorReply(object sender, EventArgs e)
      {
         if (_waitingForReply)
         {
            _waitingForReply = false;
            _gotReply.Set();
            OdsTrace.Instance.WriteInfo("gotReply signaled");
         }
         else
         {
            MyOnErrorReceived(new DeviceException(_tokenHandler.lastErrorStr));
         }
      }
      /// <summary>
      /// Returns while a reply token is set, so an ACK never completes a wait that expects a data
      /// reply. Otherwise the ACK ends the wait and, after an XMIT, marks it acknowledged.
      /// </summary>
      private void tokenHandler_GotAckReply(object sender, EventArgs e)
      {
         if (ReceiveBuffer.ReplyToken != null)
            return;
         if (_waitingForReply)
         {
            _waitingForReply = false;
            if (_xmitHasBeenSent)
               _xmitHasBeenAcknowledged = true;
            _gotReply.Set();
         }
         else
         {
            OdsTrace.Instance.WriteError("Unexpected ACK received from the device");
         }
      }
      /// <summary>
      /// A data reply ends the wait. Arriving outside any wait, it is reported as UnexpectedReply.
      /// </summary>
      private void tokenHandler_GotDataReply(object sender, EventArgs e)
      {
         if (_waitingForReply)
         {
            _waitingForReply = false;
            _gotReply.Set();
         }
         else
         {
            MyOnErrorReceived(new DeviceException(DeviceErrors.UnexpectedReply));
         }
      }
      private void tokenHandler_PatientResponse(bool e)
      {
         OnPatientResponse(e);
      }
      /// <summary>
      /// VU values are logged only when ShowVuEvents is on and tracing is at Info or higher, then
      /// forwarded unchanged.
      /// </summary>
      private void tokenHandler_VuData(object sender, VuDataEventArgs e)
      {
         if (IteraSettings.Default.ShowVuEvents && OdsTrace.Instance.Level >= TraceLevel.Info)
            OdsTrace.Instance.WriteInfo("VU =" + e.VuCh1.ToString(CultureInfo.InvariantCulture) + "," +
                                        e.VuCh2.ToString(CultureInfo.InvariantCulture));
         OnVuData(e.VuCh1, e.VuCh2);
      }
      /// <summary>
      /// Drops the connection first and then reports the port exception wrapped in a
      /// DeviceException.
      /// </summary>
      private void Port_PortError(object sender, ThreadExceptionEventArgs e)
      {
         if (_disposing) return;
         OdsTrace.Instance.WriteError("Port error: " + e.Exception);
         Disconnect();
         MyOnErrorReceived(new DeviceException(DeviceErrors.PortException + e.Exception.Message, e.Exception));
      }
      /// <summary>
      /// Sleeps FlushPortInterval by waiting on a never-signaled event. It then reads and discards
      /// whatever the stream holds, pausing between reads, until the stream is empty, the port
      /// closes, or 2000 ms have passed since the first wait ended.
      /// </summary>
      private void DelayFlushPort()
      {
         ManualResetEvent flushEvent = new ManualResetEvent(false);
         flushEvent.WaitOne(IteraSettings.Default.FlushPortInterval, false);
         Encoding ascii = Encoding.ASCII;
         long start = Environment.TickCount;
         while (Port.Connected && Port.BaseStream.Length > 0 && Environment.TickCount < 2000 + start)
         {
            Int32 length = (int) Port.BaseStream.Length;
            Byte[] data = new Byte[length];
            Port.BaseStream.Read(data, 0, length);
            if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
               WriteVerbose("Flushing data: " + ascii.GetString(data, 0, length));
            flushEvent.WaitOne(IteraSettings.Default.FlushPortInterval, false);
         }
      }
      /// <summary>
      /// In simulation the incoming bytes are drained and ignored. Otherwise they reach the receive
      /// buffer only while port processing is enabled. Failures are reported as error events, never
      /// thrown to the port.
      /// </summary>
      private void Port_DataReady(object sender, EventArgs e)
      {
         if (_disposing)
            return;
         try
         {
            if (SimulateDevice)
            {
               DelayFlushPort();
               return;
            }
            if (EnablePortProcessing)
               ReceiveBuffer.ReceiveData(Port.BaseStream);
         }
         catch (Exception ex)
         {
            MyOnErrorReceived(new DeviceException(DeviceErrors.ErrorProcessingDeviceData + ex.Message, ex));
         }
      }
      /// <summary>
      /// Handles each change of the port's connected state. It clears all services, returns on
      /// disconnect, and otherwise runs the handshake: flush, bootloader check, version and brand
      /// queries, service registration, then the Connected event and the first poll.
      /// </summary>
      private void Port_ConnectedChanged(object sender, EventArgs e)
      {
         if (_disposing)
            return;

         try
         {
            // Every command service is removed first, so a drop or reconnect never leaves services
            // registered for an earlier device.
            RemoveFromService(typeof(IUpgradeFirmware));
            RemoveFromService(typeof(IAddClientCommand));
            RemoveFromService(typeof(IClearClientListCommand));
            RemoveFromService(typeof(IGetToneDataCommand));
            RemoveFromService(typeof(IGetCurrentClientIdCommand));
            RemoveFromService(typeof(IGetDeviceInfoCommand));
            RemoveFromService(typeof(IAudiometerInitCommand));
            RemoveFromService(typeof(IGetTestedClientsCommand));
            RemoveFromService(typeof(IFlagClientAsSavedCommand));
            RemoveFromService(typeof(INewClientCommand));
            RemoveFromService(typeof(IGetClientInfoCommand));
            RemoveFromService(typeof(IGetMeasurementSettingsCommand));
            RemoveFromService(typeof(IGetSoundStatusCommand));
            RemoveFromService(typeof(IGetTransducerInfoCommand));
            RemoveFromService(typeof(ISetSpeechMeasurementTypeCommand));

            // A real port that closed. The Disconnected event fires only if the handshake had
            // completed earlier.
            if (!_port.Connected && !SimulateDevice)
            {
               if (_deviceConnected)
               {
                  CleanUp();
                  SendConnectedChanged(DeviceConnectionState.Disconnected);
               }
               else
               {
                  CleanUp();
               }
               
               return;
            }

            // Simulation feeds tokens straight into the handler, as if the device had sent them.
            if (SimulateDevice)
            {
               _tokenHandler.VER(3, 37);
               _tokenHandler.BRN(3);
               _tokenHandler.CDA(24, 12, 6);
               _tokenHandler.SER(151139);
               _tokenHandler.TID(0);
               _tokenHandler.RTR(2, 0, 7, 4);
               _tokenHandler.SIG(1, 2);
               _tokenHandler.TRA(0, -1);
               _tokenHandler.FHZ(1000);
               _tokenHandler.IDB(4000, 4000);
            }

            // Processing stays off while stale bytes are flushed, so leftovers are not parsed as
            // replies to the handshake.
            EnablePortProcessing = false;
            ReceiveBuffer.Flush();

            DelayFlushPort();

            Port.Context = this;
            Port.ContextEvents.DataReady += Port_DataReady;
            Port.ContextEvents.PortError += Port_PortError;
            _connectError = null;

            // Built once and reused on later reconnects with the same port.
            if (_upgradeFirmware == null)
            {
               _upgradeFirmware = new UpgradeFirmware(null, Port);
               _upgradeFirmware.UpgradeProgressChanged += upgradeFirmware_UpgradeProgressChanged;
            }

            bool bootloaderRunning = false;

            // The bootloader check runs with port processing still off, so its traffic never
            // reaches the receive buffer. Afterwards the port is flushed again.
            if (!SimulateDevice)
               bootloaderRunning = _upgradeFirmware.IsBootloaderRunning();
            DelayFlushPort();
            ReceiveBuffer.Flush();
            if (!bootloaderRunning)
            {
               // Each Execute blocks until its reply arrives or times out. A timeout or a NAK
               // throws into the catch below and aborts the handshake.
               EnablePortProcessing = true;
               Execute(new GetVersionCommand());
               Execute(new GetSerialNumberCommand());
               Execute(new EnableErrorCodeCommand());
               Execute(new EnableEventCommand());

               SetRemoteModeCommand cmd;
               cmd = new SetRemoteModeCommand();
               cmd.RemoteMode = 0;

               Execute(cmd);
               // Versions are compared as strings. For example, "2.14" is at least "2.07" and
               // queries the brand, while "2.05" matches exactly. "2.04" and "2.06" get BRN(2)
               // without a query, and anything else is rejected.
               if (0 <= _tokenHandler.sharedMembers.version.CompareTo("2.07") ||
                   _tokenHandler.sharedMembers.version.CompareTo("2.05") == 0)
               {
                  Execute(new GetBrandCommand());

                  // After the brand query, only Unknown, Sd28, Itera, IteraII and Xeta are
                  // accepted.
                  if (_tokenHandler.sharedMembers.brand != Brands.Unknown &&
                      _tokenHandler.sharedMembers.brand != Brands.Sd28 &&
                      _tokenHandler.sharedMembers.brand != Brands.Itera &&
                      _tokenHandler.sharedMembers.brand != Brands.IteraII &&
                      _tokenHandler.sharedMembers.brand != Brands.Xeta)
                  {
                     throw new DeviceException(DeviceErrors.UnsupportedDevice);
                  }

               }
               else if (_tokenHandler.sharedMembers.version.CompareTo("2.04") == 0 ||
                        _tokenHandler.sharedMembers.version.CompareTo("2.06") == 0)
               {
                  // all versions before 2.07 have are both for Itera and Sd28
                  _tokenHandler.BRN(2);
               }
               else
               {
                  throw new DeviceException(DeviceErrors.UnsupportedDevice);
               }
            }
            else
            {
               // A device in its bootloader cannot answer commands, so fixed brand and version
               // values stand in for the queries.
               _tokenHandler.sharedMembers.brand = Brands.Itera;
               _tokenHandler.sharedMembers.version = "2.05";
            }

            // Get the path to my own assembly
            string firmwarePath = Path.Combine(
               Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
               _tokenHandler.sharedMembers.brand == Brands.Xeta ? @"Firmware\1004xeta.me2" : @"Firmware\1004itera.me2");

            // Only the version stored in the file is kept. The FirmwareFile object is released
            // right after.
            FirmwareFile firmware = new FirmwareFile(firmwarePath);
            _tokenHandler.sharedMembers.diskVersion = firmware.DiskVersion;
            firmware = null;

            //try to change xeta version into 2.04
            if (_tokenHandler.sharedMembers.brand == Brands.Xeta && (_tokenHandler.sharedMembers.version.CompareTo("3.49") == 0 ||
                                    _tokenHandler.sharedMembers.version.CompareTo("3.50") == 0))
               _tokenHandler.sharedMembers.version = "2.04";

            // The upgrade service is offered for every version from "2.04" up, bootloader mode
            // included.
            if (0 <= _tokenHandler.sharedMembers.version.CompareTo("2.04"))
            {
               _upgradeFirmware.FirmwareFilePath = firmwarePath;
               AddToService(typeof (IUpgradeFirmware), _upgradeFirmware);
            }

            if (_tokenHandler.sharedMembers.brand == Brands.Xeta)
            {
               _tokenHandler.sharedMembers.minimumVersion = new Version(IteraSettings.Default.MinimumXetaVersion);
            }
            else
            {
               _tokenHandler.sharedMembers.minimumVersion = new Version(IteraSettings.Default.MinimumIteraVersion);
            }
               
            // Device info is always registered, even when only the bootloader answered.
            AddToService(typeof (IGetDeviceInfoCommand), new GetDeviceInfoCommand(_tokenHandler.sharedMembers));

            // The remaining commands need running application firmware. Client-list commands are
            // Xeta only.
            if (!bootloaderRunning)
            {
               if (_tokenHandler.sharedMembers.brand == Brands.Xeta)
               {
                  AddToService(typeof (IAddClientCommand), new AddClientCommand());
                  AddToService(typeof (IClearClientListCommand), new ClearClientListCommand());
                  AddToService(typeof (IGetTestedClientsCommand), new GetTestedClientsCommand(_tokenHandler.sharedMembers));
                  AddToService(typeof (IFlagClientAsSavedCommand), new FlagClientAsSavedCommand());
                  AddToService(typeof (IGetClientInfoCommand), new GetClientInfoCommand(_tokenHandler.sharedMembers));
               }

               AddToService(typeof(IGetCurrentClientIdCommand), new GetCurrentClientIdCommand(_tokenHandler.sharedMembers));
               // from version 2.20 device supports new client commands
               if (0 <= _tokenHandler.sharedMembers.version.CompareTo("2.20"))
               {
                  AddToService(typeof(INewClientCommand), new NewClientCommand());
               }
               if (0 <= _tokenHandler.sharedMembers.version.CompareTo("2.08"))
               {
                  AddToService(typeof(IGetToneDataCommand),
                     new GetToneDataCommand(
                        _tokenHandler.AudCurve,
                        _tokenHandler.UCLCurve,
                        _tokenHandler.MCLCurve,
                        _tokenHandler.sharedMembers));
               }
               AddToService(typeof(IAudiometerInitCommand), new AudiometerInitCommand());
               AddToService(typeof(IGetMeasurementSettingsCommand), new GetMeasurementSettingsCommand(
                  _tokenHandler.sharedMembers,
                  _tokenHandler.measCond,
                  _tokenHandler.tonePoint,
                  _tokenHandler.speechPoint,
                  _tokenHandler.sisiPoint,
                  _tokenHandler.dliPoint,
                  _tokenHandler.interCom,
                  _tokenHandler.streamingCond,
                  _tokenHandler.userDefinedFrequencyRange,
                  _tokenHandler.mldPoint));

               AddToService(typeof(IGetTransducerInfoCommand), new GetTransducerInfoCommand(_tokenHandler.sharedMembers));

               //Xeta does not allow 6-Tone command
               if (!_tokenHandler.sharedMembers.brandStr.Contains("Xeta"))
                  AddToService(typeof(ISetSpeechMeasurementTypeCommand), _setSpeechMeasurementTypeCommand);

               AddToService(typeof(IGetSoundStatusCommand), new GetSoundStatusCommand(_tokenHandler.sharedMembers));
            }

            ((SerialPortOptions) Port.Options).SerialNumber = _tokenHandler.sharedMembers.serialNo;
            ((SerialPortOptions) Port.Options).DisplayName = _tokenHandler.sharedMembers.brandStr;

            // The flag is set before the event so that Connected already reports true to its
            // handlers. The one-shot poll timer then starts polling.
            _deviceConnected = true;
            SendConnectedChanged(DeviceConnectionState.Connected);

            // Called here in order to correctly start polling the device
            _timer.AutoReset = false;
            _timer.Enabled = true;

         }
         catch (Exception ex)
         {
            // Stored for Connect and OnConnectCompleted. The port is closed only if it is still
            // open.
            _connectError = ex;
            WriteWarning("Connection error: " + ex.ToString());
            if (_port.Connected)
               Disconnect();
         }
      }
      /// <summary>
      /// Wraps OnConnectCompleted so a failure while reporting becomes an error event instead of an
      /// exception on the port's thread.
      /// </summary>
      private void Port_ConnectCompleted(object sender, AsyncCompletedEventArgs e)
      {
         if (_disposing)
            return;
         try
         {
            OnConnectCompleted(e);
         }
         catch (Exception ex)
         {
            SendErrorReceived(
               new DeviceException(DeviceErrors.ConnectError + ex.Message, ex));
         }
      }
      /// <summary>
      /// Reached from the port's event and from the ConnectAsync worker. It detaches the port
      /// handler, closes the port on any failure or cancel, and reports the handshake error in
      /// preference to the port's only when the port itself reported none.
      /// </summary>
      private void OnConnectCompleted(AsyncCompletedEventArgs e)
      {
         if (e == null) return;

         Port.Context = this;
         Port.ContextEvents.ConnectCompleted -= Port_ConnectCompleted;

         if (_connectError != null || e.Cancelled || e.Error != null)
         {
            if (_port.Connected)
               Disconnect();
         }

         if (_connectError != null && e.Error == null)
            SendConnectCompleted(_connectError, e.Cancelled, e.UserState);
         else
            SendConnectCompleted(e);
         _connectionComplete.Set();
      }
      /// <summary>
      /// Poll tick. When connected, it re-sends EnableEventCommand, and any timeout or NAK from it
      /// reaches the catch and disconnects. It also disconnects when the port dropped after a
      /// finished handshake. In simulation it injects fixed tokens instead.
      /// </summary>
      private void timer_Elapsed(object sender, ElapsedEventArgs e)
      {
         if (InsidePolling > 0)
            return;
         try
         {
            if (_disposing)
               return;
            InsidePolling = InsidePolling + 1;
            PollCount++;
            if (Connected && !SimulateDevice && EnablePortProcessing)
            {
               Execute(new EnableEventCommand());
            }

            if (Connected == false && _deviceConnected == true && SimulateDevice == false)
            {
               Disconnect();
            }

            if (SimulateDevice)
            {
               AudiometerTestMode testMode = AudiometerTestMode.SpeechMeasurement;

               // Injects the enum value of SpeechMeasurement minus one as the test id token.
               _tokenHandler.TID((Int32) testMode - 1);
               _tokenHandler.RTR(2, 0, 7, 4);

               Int32 lsig, rsig;
               Int32 ltra, rtra;
               if (testMode == AudiometerTestMode.ToneMeasurement)
               {
                  lsig = 1;
                  rsig = 2;
                  ltra = 0;
                  rtra = -1;
               }
               else
               {
                  lsig = 5;
                  rsig = 5;
                  ltra = 0;
                  rtra = 1;
               }
               _tokenHandler.SIG(lsig, rsig);
               _tokenHandler.TRA(ltra, rtra);
               Int32 lidb, ridb;
               lidb = 4000;
               ridb = 4000;
               _tokenHandler.IDB(lidb, ridb);
               if (testMode == AudiometerTestMode.ToneMeasurement)
               {
                  _tokenHandler.FHZ(1000);
                  _tokenHandler.STO(1);
               }
            }
         }
         catch
         {
            // Any poll failure disconnects, and an exception from that Disconnect is swallowed.
            if (!_disposing)
            {
               try
               {
                  Disconnect();
               }
               catch
               {
               }
            }
         }
         finally
         {
            // The one-shot timer is re-armed only while still connected, so polling ends by itself
            // after a disconnect.
            InsidePolling = InsidePolling - 1;
            if (!_disposing && Connected)
            {
               _timer.Enabled = true;
            }
         }
      }
      /// <summary>
      /// Below 100 percent, polling stops and port processing is turned off so upgrade traffic is
      /// not parsed. At 100 percent processing returns, but the poll timer is not restarted here.
      /// </summary>
      private void upgradeFirmware_UpgradeProgressChanged(object sender, ProgressChangedEventArgs e)
      {
         if (e.ProgressPercentage == 100)
            EnablePortProcessing = true;
         else
         {
            lock (thisLock)
            {
               this._timer.Enabled = false;
            }
            EnablePortProcessing = false;
         }
      }

      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }
      /// <summary>
      /// Sets _disposing first so every handler drops events during teardown. It then disconnects,
      /// releases timers and handles, and disposes the port. Exceptions are only logged, and
      /// base.Dispose always runs.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         OdsTrace.Instance.WriteInfo("Disposing IteraDevice - BEGIN");

         try
         {
            OdsTrace.Instance.WriteInfo("Dispose");
            _disposing = true;
            if (disposing)
            {
               if (_port != null && _port.Connected)
               {
                  Disconnect();
               }
               DisposeReceiveBuffer();
               if (_port != null)
               {
                  _port.Dispose();
               }
               _port = null;
            }
         }
         catch (Exception ex)
         {
            OdsTrace.Instance.WriteError(
               "Exception occurred during disposing of IteraDevice. Exception: " + ex.Message);
         }
         finally
         {
            base.Dispose(disposing);
         }
         OdsTrace.Instance.WriteInfo("Disposing IteraDevice - END");
      }

      public override IAudDevice<SerialPortOptions> CreateNewInstance()
      {
         return new IteraDevice();
      }
      public override IAudPort<SerialPortOptions> CreateNewPort()
      {
         return new SerialPort();
      }
      /// <summary>
      /// One fixed option set: 57600 baud, 8 data bits, even parity, one stop bit, XON/XOFF.
      /// </summary>
      public override Array GetPortOptions()
      {
         SerialPortOptions options = new SerialPortOptions();
         options.DeviceName = "Itera";
         options.BaudRate = 57600;
         options.Parity = System.IO.Ports.Parity.Even;
         options.DataBits = 8;
         options.StopBits = System.IO.Ports.StopBits.One;
         options.Handshake = System.IO.Ports.Handshake.XOnXOff;
         return new[] {options};
      }
      /// <summary>
      /// The handler is removed before it is added, so repeated calls never subscribe it twice.
      /// Brand and test id are reset so nothing from an earlier device remains. After Port.Connect,
      /// an error recorded by the handshake is rethrown if one is set by then.
      /// </summary>
      public override void Connect()
      {
         OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name);
         Port.Context = this;
         Port.ContextEvents.ConnectedChanged -= Port_ConnectedChanged;
         Port.ContextEvents.ConnectedChanged += Port_ConnectedChanged;
         _tokenHandler.sharedMembers.brand = Brands.Unknown;
         _tokenHandler.sharedMembers.testId = AudiometerTestMode.Idle;
         EnablePortProcessing = false;
         if (SimulateDevice)
            Port_ConnectedChanged(this, new EventArgs());
         else
            Port.Connect();
         if (_connectError != null)
         {
            throw _connectError;
         }
      }
      /// <summary>
      /// Uses _port directly, so the port must already exist. Data and error handlers are detached
      /// before the port closes, and the connected-state handler afterwards.
      /// </summary>
      public override void Disconnect()
      {
         WriteVerbose(MethodBase.GetCurrentMethod().Name);
         _port.Context = this;
         _port.ContextEvents.DataReady -= Port_DataReady;
         _port.ContextEvents.PortError -= Port_PortError;
         _port.Disconnect();
         _deviceConnected = false;
         _port.ContextEvents.ConnectedChanged -= Port_ConnectedChanged;
      }
      /// <summary>
      /// Throws if a connect is already running. Otherwise it runs Connect on a pool thread and
      /// always reports completion through OnConnectCompleted, with any caught exception and the
      /// cancel flag.
      /// </summary>
      public override void ConnectAsync()
      {
         if (IsBusy)
            throw new InvalidOperationException(Resources.AlreadyConnecting);
         _isBusy = true;
         _connectionComplete.Reset();
         Port.Context = this;
         Port.ContextEvents.ConnectCompleted += Port_ConnectCompleted;
         WriteVerbose(MethodBase.GetCurrentMethod().Name);
         connectAborted = false;
         ThreadPool.QueueUserWorkItem(delegate(object state)
         {
            Exception connectError = null;
            try
            {
               if (Thread.CurrentThread.Name == null)
                  Thread.CurrentThread.Name = "ConnectAsyncWorker " + Port.Options;
               Connect();
            }
            catch (Exception ex)
            {
               connectError = ex;
            }
            _isBusy = false;
            OnConnectCompleted(new AsyncCompletedEventArgs(connectError, connectAborted, null));
         });
      }
      /// <summary>
      /// Only raises the flag for the completion report. It throws when no asynchronous connect is
      /// running.
      /// </summary>
      public override void ConnectAsyncCancel()
      {
         OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name);
         if (!IsBusy)
            throw new InvalidOperationException(Resources.NotConnecting);
         connectAborted = true;
      }

      public override bool IsBusy
      {
         get { return _isBusy; }
      }
      public override bool IgnoreFwNAK { get; set; }
      /// <summary>
      /// False without a port. In simulation the port state is ignored and only the handshake flag
      /// counts.
      /// </summary>
      public override bool Connected
      {
         get
         {
            if (_port == null)
               return false;
            if (!SimulateDevice && _port.Connected == false)
            {
               return false;
            }
            return _deviceConnected;
         }
      }
      /// <summary>
      /// Refreshes the display name from the reported brand before returning the port options.
      /// </summary>
      public override SerialPortOptions Options
      {
         get
         {
            if(_tokenHandler != null && _tokenHandler.sharedMembers != null && !String.IsNullOrEmpty(_tokenHandler.sharedMembers.brandStr))
               Port.Options.DisplayName = _tokenHandler.sharedMembers.brandStr;
            return Port.Options;
         }
      }
      /// <summary>
      /// The upgrade object is dropped because it was built for the old port settings. The speech
      /// type capability is removed for display names containing "Xeta" and added for all others.
      /// </summary>
      public override void SetOptionsWithCasting(object objOptions)
      {
         if (_upgradeFirmware != null)
         {
            _upgradeFirmware.UpgradeProgressChanged -= upgradeFirmware_UpgradeProgressChanged;
            _upgradeFirmware = null;
         }
         Port.SetOptionsWithCasting(objOptions);

         //Xeta does not allow 6-Tone command

         SerialPortOptions serialOptions = objOptions as SerialPortOptions;
         if (serialOptions != null && serialOptions.DisplayName != null && serialOptions.DisplayName.Contains("Xeta"))
         {
            RemoveStaticCapability(typeof(ISetSpeechMeasurementTypeCommand));
         }
         else
         {
            AddStaticCapability(typeof(ISetSpeechMeasurementTypeCommand), true);
         }
      }
      /// <summary>
      /// Only IteraCommand instances are accepted; any other command fails the cast and the
      /// exception is rethrown after logging. Successful calls log their duration in milliseconds
      /// from TickCount.
      /// </summary>
      public override void Execute(IDeviceCommand command)
      {
         if (command == null)
            throw new ArgumentNullException("command");

         OdsTrace.Instance.WriteVerbose("Execute(" + command.GetType().Name + ") begin");

         try
         {
            int start = System.Environment.TickCount;
            using (OdsTrace.Instance.GetIndent())
            {
               IteraCommand iteraCommand = (IteraCommand) command;
               Execute(iteraCommand);
            }
            int delta = System.Environment.TickCount - start;
            OdsTrace.Instance.WriteInfo("Execute(" + command.GetType().Name + ") success (took " +
                                        delta.ToString(CultureInfo.InvariantCulture) + "mS)");
         }
         catch (Exception ex)
         {
            OdsTrace.Instance.WriteWarning("Execute(" + command.GetType() + ") failed: " + ex.GetType().Name + " " +
                                           ex.Message);
            throw;
         }
      }
      /// <summary>
      /// All commands run one at a time under thisLock, and a caller from another thread blocks
      /// until the current command is done. A command whose GetCommand returns null sends nothing
      /// and returns at once.
      /// </summary>
      private void Execute(IteraCommand iteraCommand)
      {
         if (Inside > 0)
            OdsTrace.Instance.WriteWarning("Nested Execute will have to wait");
         lock (thisLock)
         {
            Inside++;
            try
            {
               Byte[] buffer = iteraCommand.GetCommand();
               if (buffer != null)
               {
                  //we expect a response
                  _tokenHandler.lastErrorID = 0;
                  _gotReply.Reset();
                  _waitingForReply = true;
                  // While this token is set, ACKs are ignored and only the expected data or error
                  // reply ends the wait.
                  ReceiveBuffer.ReplyToken = iteraCommand.GetReplyToken();

                  //send the command
                  string message = Encoding.ASCII.GetString(iteraCommand.GetCommand());
                  if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
                     WriteVerbose("Sending: '" + message + "'");
                  if (!SimulateDevice)
                     Port.BaseStream.Write(buffer, 0, iteraCommand.GetCommand().Length);

                  // The literal XMIT command arms the acknowledgement gate that the settings delay
                  // timer checks. Simulation treats it as acknowledged straight away.
                  if (message.Equals("XMIT;"))
                  {
                     _xmitHasBeenSent = true;

                     // In simulation mode, we pretend that we get the ACK from the device
                     if (SimulateDevice)
                        _xmitHasBeenAcknowledged = true;
                  }

                  //wait for the response
                  int startTicks;
                  bool success;

                  do
                  {
                     if (_disposing)
                        return;
                     startTicks = Environment.TickCount;
                     // Waits DeviceTimeout plus the command's own timeout. For example, 1000 and
                     // 500 give up to 1500 ms. Simulation counts as an immediate reply. The loop
                     // repeats only after a failed wait that measured more than that sum plus 50
                     // ms.
                     success = SimulateDevice || _gotReply.WaitOne(IteraSettings.Default.DeviceTimeout + iteraCommand.CommandTimeout, false);
                  } while (!success &&
                           Environment.TickCount - startTicks > IteraSettings.Default.DeviceTimeout +
                           iteraCommand.CommandTimeout + 50);

                  // Cleared on every path, so later ACKs are handled normally again.
                  ReceiveBuffer.ReplyToken = null;

                  if (!success)
                  {
                     _waitingForReply = false;

                     // On timeout, commands flagged DisconnectOnTimeout also close a live
                     // connection before the TimeoutException is thrown.
                     if (iteraCommand.DisconnectOnTimeout)
                        if (Connected)
                           Disconnect();

                     throw new TimeoutException(DeviceErrors.DeviceReplyTimeout);
                  }
                  _gotReply.Reset();

                  // A nonzero error id from the reply throws a DeviceException, unless IgnoreFwNAK
                  // is set, in which case it is only reported as an error event.
                  if (_tokenHandler.lastErrorID != 0)
                  {
                     if (!IgnoreFwNAK)
                        throw new DeviceException(_tokenHandler.lastErrorStr);
                     else
                        MyOnErrorReceived(new DeviceException(_tokenHandler.lastErrorStr));
                  }
               }
            }
            finally
            {
               Inside--;
            }
         }
      }
     
      /// <summary>
      /// Falls back to the name "Itera" until a brand string has been reported.
      /// </summary>
      public override Device DeviceInfo
      {
         get
         {
            if (_tokenHandler.sharedMembers.brandStr == null)
               _info.Name = "Itera";
            else
               _info.Name = _tokenHandler.sharedMembers.brandStr;
            _info.SerialNumber = _tokenHandler.sharedMembers.serialNo;
            _info.DateOfLastCalibration = _tokenHandler.sharedMembers.lastCalibration;
            return _info;
         }
      }

      protected override void DefineStaticCapabilities(Dictionary<Type, bool> staticCapabilities)
      {
         staticCapabilities.Add(typeof(IGetToneDataCommand), true);
      }

      public bool SimulateDevice { get; set; }

      /// <summary>
      /// Stamps each patient response with Environment.TickCount.
      /// </summary>
      private void OnPatientResponse(Boolean on)
      {
         if (PatientResponse != null)
            PatientResponse.Invoke(this, new PatientResponseEventArgs(on, null, Environment.TickCount));
      }
      public event EventHandler<PatientResponseEventArgs> PatientResponse;

      /// <summary>
      /// Sends the VU command when the test mode enters or leaves speech measurement, for versions
      /// from "2.14" and not Xeta. Entering sets a VU speed; leaving sends the command without one.
      /// Then it builds a settings snapshot and its delta from the previous one, and raises the
      /// settings and sound status events.
      /// </summary>
      private void OnMeasurementSettingsChanged()
      {
         // Issue the VU command when entering or leaving speech measurement to start receiving volume unit events
         try
         {
            if (!_disposing && Connected && _lastTestId != _tokenHandler.sharedMembers.testId)
            {
               if (_lastTestId == AudiometerTestMode.SpeechMeasurement || _tokenHandler.sharedMembers.testId == AudiometerTestMode.SpeechMeasurement)
               {
                  if (0 <= _tokenHandler.sharedMembers.version.CompareTo("2.14")
                     && _tokenHandler.sharedMembers.brand != Brands.Xeta                     
                     )
                  {
                     EnableVUCommand cmd = new EnableVUCommand();
                     if (_tokenHandler.sharedMembers.testId == AudiometerTestMode.SpeechMeasurement)
                        cmd.VUSpeed = IteraSettings.Default.VUSpeed;
                     Execute(cmd);
                  }
               }
            }
         }
         finally
         {
            // Updated even if the VU command threw, so the same transition is not retried on the
            // next change.
            _lastTestId = _tokenHandler.sharedMembers.testId;
         }

         bool reset = false;
         // In Database SNR mode, an Intensity2 of -32767 switches to Manual and forces Manual into
         // the delta as well. Otherwise the SNR is the intensity difference divided by 10 and
         // clamped to -9..99. For example, 650 and 400 give 25, and 0 and 1200 give -120, which is
         // stored as -9.
         if (_tokenHandler.measCond.SpeechMeasurementSnrMode == SnrMode.Database)
         {
            if (_tokenHandler.speechPoint.Intensity2 == -32767)
            { 
               reset = true;
               _tokenHandler.measCond.SpeechMeasurementSnrMode = SnrMode.Manual;
            }
            else
            {
               // Hack. its better to get the right value from the device.
               Int32 snr = (_tokenHandler.speechPoint.Intensity1.Value - _tokenHandler.speechPoint.Intensity2.Value)/10;
               snr = Math.Max(-9, Math.Min(99, snr));
               _tokenHandler.measCond.SpeechMeasurementSNRinDB = (short) snr;
            }
         }
         // Built from a clone of measCond and from new point objects constructed from the
         // handler's current ones. The remaining arguments are fixed values plus shared-member
         // fields.
         MeasurementSettings current = new MeasurementSettings(
            (MeasCond)_tokenHandler.measCond.Clone(),
            new TonePoint(_tokenHandler.tonePoint),

            new SpeechPoint(_tokenHandler.speechPoint),
            new SisiPoint(_tokenHandler.sisiPoint),
            new DLIPoint(_tokenHandler.dliPoint),
            new MldPoint(_tokenHandler.mldPoint),
            new InterCom(_tokenHandler.interCom),
            new StreamingCond(_tokenHandler.streamingCond),
            new UserDefinedFrequencyRange(_tokenHandler.userDefinedFrequencyRange),

            false, false, // FreeField1-2
            WordListPlayMode.Unknown,
            WordCounterMode.OnlyWord,
            WordListMode.RandomSelect,
            _tokenHandler.sharedMembers.totalWordCount,
            _tokenHandler.sharedMembers.totalWordCount,
            0,
            _tokenHandler.sharedMembers.channel1On,
            _tokenHandler.sharedMembers.channel2On,
            _tokenHandler.sharedMembers.channel1Reverse,
            _tokenHandler.sharedMembers.channel2Reverse,
            _tokenHandler.sharedMembers.testId,
            _tokenHandler.sharedMembers.measurementState,
            _tokenHandler.sharedMembers.measurementPlayState,
            -100, 1200,
            -100, 1200,
            900, 900,
            10, 10, 10,
            false, false,
            125, 12500,
            FrequencyResolution.Interpolated,
            (_tokenHandler.sharedMembers.brand == Brands.Xeta) ? Audiometers.Xeta : Audiometers.Itera
            );
         MeasurementSettings delta;
         // The first snapshot has no predecessor, so the delta is a full second snapshot with the
         // speech type, AUX, condition and SNR fields of MeasCond set to null.
         if (_lastSettings == null)
         {
            delta = new MeasurementSettings(
               (MeasCond) current.MeasCond.Clone(),
               new TonePoint(current.TonePoint),

               new SpeechPoint(current.SpeechPoint),
               new SisiPoint(current.SisiPoint),
               new DLIPoint(current.DLIPoint),
               new MldPoint(current.MldPoint),
               new InterCom(current.InterCom),
               new StreamingCond(current.StreamingCond),
               new UserDefinedFrequencyRange(current.UserDefinedFrequencyRange),


               false, false, // FreeField1-2
               WordListPlayMode.Unknown,
               WordCounterMode.OnlyWord,
               WordListMode.RandomSelect,
               _tokenHandler.sharedMembers.totalWordCount,
               _tokenHandler.sharedMembers.totalWordCount,
               0,
               _tokenHandler.sharedMembers.channel1On,
               _tokenHandler.sharedMembers.channel2On,
               _tokenHandler.sharedMembers.channel1Reverse,
               _tokenHandler.sharedMembers.channel2Reverse,
               _tokenHandler.sharedMembers.testId,
               _tokenHandler.sharedMembers.measurementState,
               _tokenHandler.sharedMembers.measurementPlayState,
               -100, 1200,
               -100, 1200,
               900, 900,
               10, 10, 10,
               false, false,
               125, 12500,
               FrequencyResolution.Interpolated,
               (_tokenHandler.sharedMembers.brand == Brands.Xeta) ? Audiometers.Xeta : Audiometers.Itera
               );
            delta.MeasCond.SpeechMeasurementType = null;
            delta.MeasCond.AUXParm2 = delta.MeasCond.AUXParm1 = null;
            delta.MeasCond.Condition2 = delta.MeasCond.Condition1 = null;
            delta.MeasCond.SpeechMeasurementSnrMode = null;
            delta.MeasCond.SpeechMeasurementSNRinDB = null;
         }
         else
         {
            // Later calls let DeltaHandler compare the new snapshot with the last one.
            delta = DeltaHandler.CreateDeltaMeasurementSettings(current, _lastSettings);
         }
         if(reset)
            delta.MeasCond.SpeechMeasurementSnrMode = SnrMode.Manual;

         // Stored only after the delta is built, so the next call compares against this snapshot.
         _lastSettings = current;

         if (MeasurementSettingsChanged != null)
            MeasurementSettingsChanged.Invoke(this, new MeasurementSettingsEventArgs(current, delta));
         // Each channel counts as on when exactly one of On and Reverse is true. For example, on
         // with reverse gives Off, and on without reverse gives On.
         if (SoundStatusChanged != null)
            SoundStatusChanged.Invoke(
               this,
               new SoundStatusEventArgs(
                  current.Channel1On.Value ^ current.Channel1Reverse.Value ? SoundStatus.On : SoundStatus.Off,
                  current.Channel2On.Value ^ current.Channel2Reverse.Value ? SoundStatus.On : SoundStatus.Off,
                  Environment.TickCount));
      }
      public event EventHandler<MeasurementSettingsEventArgs> MeasurementSettingsChanged;
      public event EventHandler<SoundStatusEventArgs> SoundStatusChanged;

      /// <summary>
      /// Reports New when tonePoint.Intensity1 equals -32767 and Modify otherwise.
      /// </summary>
      [System.Diagnostics.DebuggerStepThrough]
      private void OnMeasurementDataChanged()
      {
         if (MeasurementDataChanged != null)
            MeasurementDataChanged.Invoke(
               this,
               new MeasurementDataChangedEventArgs(_tokenHandler.measCond, _tokenHandler.tonePoint,
                                                   _tokenHandler.sharedMembers.testId,
                                                   _tokenHandler.tonePoint.Intensity1 == -32767
                                                      ? DataModifyType.New
                                                      : DataModifyType.Modify));
      }
      public event EventHandler<MeasurementDataChangedEventArgs> MeasurementDataChanged;
      /// <summary>
      /// Null is ignored. Errors are always traced at Error level but are not raised as events once
      /// disposal has begun.
      /// </summary>
      private void MyOnErrorReceived(Exception ex)
      {
         if (ex == null)
            return;
         if (OdsTrace.Instance.Level >= TraceLevel.Error)
            WriteError(ex.ToString());
         if (!_disposing)
            SendErrorReceived(ex);
      }
      private void OnClientChanged(string clientId)
      {
         if (ClientChanged != null)
            ClientChanged.Invoke(clientId);
      }
      public event Action<string> ClientChanged;
      /// <summary>
      /// Forwards both channel levels, with 0 as the third value.
      /// </summary>
      private void OnVuData(float vuLeft, float vuRight)
      {
         if (VuMeterChanged != null) VuMeterChanged.Invoke(this, new VuDataEventArgs(vuLeft, vuRight, 0f));
      }
      public event EventHandler<VuDataEventArgs> VuMeterChanged;
   }
}
