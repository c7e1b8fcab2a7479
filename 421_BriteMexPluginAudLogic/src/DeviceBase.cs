/*
 * Wraps one swappable audiometer driver behind a single measurement-device facade, and watches
 * three USB product ids for audiometers being plugged in. The Device property picks between a
 * fixed manual-entry device and a real device that CreateDevice rebuilds from a DeviceOptions name
 * whenever Configuration is set. Connecting runs in a set order: BeforeConnect is asked first, the
 * configuration is applied, the link is opened, and then InitDevice runs. Only after InitDevice
 * has run does Connected report true. Driver events reach this class through an EventContainer,
 * and errors are relayed through the Synchronizer to this class's own ErrorReceived event.
 * Services such as sound control, firmware and the scanners are requested from the driver through
 * Command<T> and kept in weak references, so they are rebuilt on demand.
 */
namespace BriteMex.Plugin.Aud.Logic
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using NorsaVel.UsbUtility;
    using IxbeVel.MeasurementMetaData.Interface;
    using BriteMex.Diagnostics;
    using BriteMex.Drivers;
    using BriteMex.License;
    using BriteMex.Data.License;
    using BriteMex.LowLevelUtility;
    using BriteMex.Plugin.Aud.Data;
    using BriteMex.Plugin.Aud.Logic;
    using BriteMex.Plugin.Aud.Data.Configuration;
    using BriteMex.Utility;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The UsbDeviceDetector handlers only raise DeviceDetectedEvent. Switching to a detected
    /// device is left to subscribers, which do it by setting Configuration or calling Connect with
    /// the received options.
    /// </summary>
    public class DeviceBase : Component, IDisposable, IMeasurementDevice
    {
        #region Device Hide and replace

        /// <summary>
        /// This is the device built by CreateDevice. It is disposed and replaced on every
        /// configuration change, and it is set to null when the driver raises Disposed.
        /// </summary>
        private IAudDevice<IDeviceOptions> _realDevice;
        /// <summary>
        /// This manual-entry device is created once in the constructor and disposed only in
        /// Dispose.
        /// </summary>
        private IAudDevice<IDeviceOptions> _manualDevice;

        #region Error handling

        /// <summary>
        /// Holds every subscription made to driver and synchronizer events, so that
        /// AddEventHandlers and device_Disposed can drop them all at once.
        /// </summary>
        private EventContainer deviceEvents;
        private bool _initialized;
        /// <summary>
        /// Guards ConnectAsync so that only one asynchronous attempt runs at a time.
        /// Device_ConnectCompleted clears it.
        /// </summary>
        private bool _connecting;

        /// <summary>
        /// While this is true, Device returns _manualDevice, and every command, connect and info
        /// call goes to the manual device instead of _realDevice.
        /// </summary>
        private bool _manualEntry;

        /// <summary>
        /// Set by InitDevice and cleared by OnConnectedChanged when the link drops. Connected needs
        /// both this flag and an open link.
        /// </summary>
        protected bool DeviceInitialized;

        protected bool GetManualEntry()
        {
            return _manualEntry;
        }

        protected void SetManualEntry(bool value)
        {
            _manualEntry = value;
        }
        #endregion

        private UsbDeviceDetector _dragonflyDeviceDetector;
        private UsbDeviceDetector _auricalDeviceDetector;
        private UsbDeviceDetector _asteraDeviceDetector;
        /// <summary>
        /// All three detectors share this vendor id and differ only by product id.
        /// </summary>
        private const int otoVendorId = 0xC33;

        /// <summary>
        /// Checked by the connect paths and the event raisers so that nothing is started or raised
        /// once Dispose(true) has begun.
        /// </summary>
        protected bool Disposing;
        #endregion

        #region Device properties and methods

        #region Device

        /// <summary>
        /// The handlers are wired with manual entry already on, so AddEventHandlers attaches them
        /// to the manual device until Configuration builds a real one.
        /// </summary>
        protected DeviceBase()
        {
            this.deviceEvents = new EventContainer();
        
            // initialiserar med Manualmandeviceäntry = sant vilket är default för instrumentet Itera
            this._manualDevice = new ManualDevice();
            this._realDevice = new DemoDevice();
            this.SetManualEntry(true);

            this.AddEventHandlers();

            _dragonflyDeviceDetector = new UsbDeviceDetector(otoVendorId, SparcAudDevice.Dragonfly_USB_PID);
            _auricalDeviceDetector = new UsbDeviceDetector(otoVendorId, SparcAudDevice.Sparc_USB_PID);
            _asteraDeviceDetector = new UsbDeviceDetector(otoVendorId, AlligatorDevice.Alligator_USB_PID);

            // Blocks the constructing thread, polling every 5 ms, until all three detectors report
            // that they are initialized. Only then are the change handlers subscribed.
            while (!_auricalDeviceDetector.IsInitialized || !_dragonflyDeviceDetector.IsInitialized || !_asteraDeviceDetector.IsInitialized)
            {
                System.Threading.Thread.Sleep(5);               
            }
            _auricalDeviceDetector.ConnectedChanged += AuricalDeviceDetector_ConnectedChanged;
            _dragonflyDeviceDetector.ConnectedChanged += DragonflyDeviceDetector_ConnectedChanged;
            _asteraDeviceDetector.ConnectedChanged += AsteraDeviceDetector_ConnectedChanged;
        }

        /// <summary>
        /// Itera and Micado report present without any USB check. Manual, Undefined and any other
        /// value report absent. The three USB types return their detector's current Connected flag.
        /// </summary>
        public bool IsUsbAudiometerPresent(Audiometers audiometer)
        {
            switch (audiometer)
            {
                case Audiometers.Dragonfly:
                    return _dragonflyDeviceDetector.Connected;
                case Audiometers.Astera:
                    return _asteraDeviceDetector.Connected;
                case Audiometers.Auricals:
                    return _auricalDeviceDetector.Connected;
                case Audiometers.Itera:
                case Audiometers.Micado:
                    return true;                
                case Audiometers.Manual:
                case Audiometers.Undefined:
                default:
                    return false;            
            }
        }

        /// <summary>
        /// Replays each detector's current state through its change handler. A device that was
        /// already plugged in before anyone subscribed to DeviceDetectedEvent is announced this
        /// way; a detector reporting false does nothing.
        /// </summary>
        public void UpdateAudiometerStatus()
        {
            DragonflyDeviceDetector_ConnectedChanged(_dragonflyDeviceDetector.Connected);
            AsteraDeviceDetector_ConnectedChanged(_asteraDeviceDetector.Connected);
            AuricalDeviceDetector_ConnectedChanged(_auricalDeviceDetector.Connected);
        }

        /// <summary>
        /// Returns true when at least one handler is subscribed to DeviceDetectedEvent.
        /// </summary>
        public bool IsDeviceDetectionEnabled()
        {
            return DeviceDetectedEvent != null;
        }

        /// <summary>
        /// Runs when the subscribed driver raises Disposed. All container subscriptions are
        /// dropped, and the real device reference and the cached service objects are cleared
        /// through the private Device setter.
        /// </summary>
        private void device_Disposed(object sender, EventArgs e)
        {
            OdsTrace.Instance.WriteVerbose(System.Reflection.MethodBase.GetCurrentMethod().Name);
            this.deviceEvents.RemoveAll();
            this.Device = null;
        }

        /// <summary>
        /// The getter depends on _manualEntry, so during manual entry a null check on Device never
        /// reflects _realDevice.
        /// </summary>
        public IAudDevice<IDeviceOptions> Device
        {
            get
            {
                if (_manualEntry)
                {
                    return _manualDevice;
                }
                return _realDevice;
            }

            // Replacing the real device also forgets the cached sound-control and firmware
            // objects. Those objects were requested from the old driver and must be fetched again
            // from the new one.
            private set
            {
                _realDevice = value;
                WrAudSoundControl.Target = null;
                _wrFirmware.Target = null;
            }          
        }

        public IAudDevice<IDeviceOptions> RealDevice
        {
            get
            {
                return _realDevice;
            }
        }

        /// <summary>
        /// Subscribes to the named event on the current Device, which during manual entry is the
        /// manual device. A driver without that event makes the container throw ArgumentException,
        /// which is only logged so the other subscriptions still proceed.
        /// </summary>
        protected void AddEventHandler(string eventName, Delegate eventHandler)
        {
            try
            {
                this.deviceEvents.Add(this.Device, eventName, eventHandler);
            }
            catch (ArgumentException)
            {
                OdsTrace.Instance.WriteWarning("Device does not support event: " + eventName);
            }
        }

        /// <summary>
        /// Subscribes once to the synchronizer's ErrorReceived and forwards each error to this
        /// class's ErrorReceived subscribers, if there are any at that moment.
        /// </summary>
        private void VerifyErrorHandlerInitialized()
        {
            if (!_initialized)
            {
                // The flag is set before the handler is added, so the synchronizer's
                // `ErrorReceived` has at most one forwarding handler at a time.
                _initialized = true;

                this.deviceEvents.Add(
                    Synchronizer.GetInstance("DeviceBase.VerifyErrorHandlerInitialized"),
                    "ErrorReceived",
                    new System.Threading.ThreadExceptionEventHandler(
                        (sender, e) =>
                        {
                            if (ErrorReceived != null)
                            {
                                ErrorReceived(sender, e);
                            }
                        }));
            }
        }

        /// <summary>
        /// The previous real device is disconnected if needed and then disposed before the new one
        /// is chosen. If the name is unknown, _realDevice is left null when the exception is
        /// thrown.
        /// </summary>
        protected virtual void CreateDevice(DeviceOptions deviceOptions)
        {
            if (_realDevice != null)
            {
                if (_realDevice.Connected)
                {
                    _realDevice.Disconnect();
                }

                _realDevice.Dispose();
                _realDevice = null;
            }

            // Names are matched exactly and are case-sensitive. The only exception is the prefix
            // test below, so a name like "AURICAL Aud 2" also yields a SparcAudDevice with a false
            // argument.
            if (deviceOptions.DeviceName == "Itera")
            {
                _realDevice = new IteraDevice();
            }
            else if (deviceOptions.DeviceName == "Alligator")
            {
                _realDevice = new AlligatorDevice();
            }
            else if (deviceOptions.DeviceName == "Sparc")
            {
                _realDevice = new SparcAudDevice(false);
            }
            else if (deviceOptions.DeviceName.StartsWith("AURICAL Aud"))
            {                
                // Both the "Sparc" name and the prefix name produce the same device type. The true
                // argument is used only for the exact name checked next.
                _realDevice = new SparcAudDevice(false);
            }
            else if (deviceOptions.DeviceName == "Jaltatec Cyrotia A450")
            {
                _realDevice = new SparcAudDevice(true);
            }
            else if (deviceOptions.DeviceName == "T1 Demo")
            {
                _realDevice = new DemoDevice();
            }
            else if (deviceOptions.DeviceName == "T2 Demo")
            {
                _realDevice = new T2DemoDevice(false);
            }
            else if (deviceOptions.DeviceName == "Jaltatec Cyrotia A450 Demo")
            {
                _realDevice = new T2DemoDevice(true);
            }            
            else
            {
                // Any name not listed above fails here, after the old device has already been
                // disposed.
                throw new DeviceException(GetErrorMessage(deviceOptions.DeviceName));
            }

            // The options are handed to the new device before anything else touches it, so
            // Configuration and equality checks later see these values.
            _realDevice.SetOptionsWithCasting(deviceOptions);
            // Only AlligatorDevice is given the plugin-wide calibration cache.
            if(_realDevice is AlligatorDevice)
            {
                (_realDevice as AlligatorDevice).CalibrationDiskCache = PluginConfiguration.Instance.AudiometerCalibrationCache;
            }
        }

        /// <summary>
        /// Builds the DeviceException text. A null name gets a fixed message instead of being
        /// concatenated.
        /// </summary>
        private string GetErrorMessage(string deviceName)
        {
            if (deviceName == null)
            {
                return @"device name is null";
            }
            return "Unknown device name: " + deviceName;
        }

        /// <summary>
        /// RemoveAll also drops the synchronizer error forwarder. So if it had been set up, the
        /// flag is cleared and VerifyErrorHandlerInitialized subscribes it again before the three
        /// device events are re-added.
        /// </summary>
        protected virtual void AddEventHandlers()
        {
            this.deviceEvents.RemoveAll();
            if (_initialized)
            {
                _initialized = false;
                this.VerifyErrorHandlerInitialized();
            }

            // These three handlers attach to whatever Device returns right now. This is why the
            // Configuration setter calls this method only when manual entry is off.
            this.AddEventHandler("ConnectedChanged", new Action<DeviceConnectionState>(this.device_ConnectedChanged));

            this.AddEventHandler("Disposed", new EventHandler(this.device_Disposed));

            this.AddEventHandler("ErrorReceived", new System.Threading.ThreadExceptionEventHandler(this.device_ErrorReceived));
        }

        /// <summary>
        /// The getter casts Device.Options to DeviceOptions and fills an empty DeviceName with a
        /// default based on the runtime type. Any type not listed, such as SparcAudDevice or
        /// DemoDevice, falls to the last branch and gets "T1 Demo".
        /// </summary>
        public object Configuration
        {
            get
            {
                if (this.Device == null)
                {
                    return null;
                }

                DeviceOptions options = (DeviceOptions)this.Device.Options;

                if (this.Device is IteraDevice)
                {
                    if (string.IsNullOrEmpty(options.DeviceName))
                    {
                        options.DeviceName = "Itera";
                    }
                }
                else if (this.Device is AlligatorDevice)
                {
                    if (string.IsNullOrEmpty(options.DeviceName))
                    {
                        options.DeviceName = "Alligator";
                    }
                }
                else if(this.Device is ManualDevice)
                {
                    if (string.IsNullOrEmpty(options.DeviceName))
                    {
                        options.DeviceName = "Manual";
                    }
                }
                else if (this.Device is T2DemoDevice)
                {
                    if (string.IsNullOrEmpty(options.DeviceName))
                    {
                        // A T2DemoDevice's default name depends on its IsDragonfly flag.
                        if (((T2DemoDevice)this.Device).IsDragonfly)
                        {
                            options.DeviceName = "Jaltatec Cyrotia A450 Demo";
                        }
                        else
                        {
                            options.DeviceName = "T2 Demo";
                        }
                    }
                }
                else if (string.IsNullOrEmpty(options.DeviceName))
                {
                    options.DeviceName = "T1 Demo";
                }

                return options;
            }
            set
            {
                // A null value is ignored, and so is a value equal to the current real device's
                // options. In both cases the existing device and its connection are kept.
                if (value == null)
                {
                    return;
                }

                if (_realDevice != null && ((DeviceOptions)_realDevice.Options).Equals(value))
                {
                    return;
                }

                // If building the device fails, manual entry is switched on and a fallback demo
                // device is built, so _realDevice is not left null. The original exception is then
                // rethrown to the caller.
                try
                {
                    CreateDevice((DeviceOptions)value);
                }
                catch (Exception)
                {
                    SetManualEntry(true);
                    CreateDevice(new DeviceOptions("T1 Demo", 0));
                    throw;
                }

                // Handlers are rewired only while the real device is active. During manual entry
                // they stay on the manual device.
                if (!_manualEntry)
                {
                    AddEventHandlers();
                }
            }
        }

        public void Connect()
        {
            Connect(null);
        }

        /// <summary>
        /// The order matters: BeforeConnect may cancel before any configuration change, and
        /// InitDevice needs the link opened just before it. A DeviceLicenseException from
        /// initialization closes the link again before it is rethrown.
        /// </summary>
        public void Connect(object configuration)
        {
            if (this.Disposing)
            {
                return;
            }

            OdsTrace.Instance.WriteVerbose(System.Reflection.MethodBase.GetCurrentMethod().Name);

            // OnBeforeConnect also makes sure the synchronizer error forwarding is in place before
            // the first connection.
            if (!this.OnBeforeConnect())
            {
                return;
            }

            if (configuration != null)
            {
                this.Configuration = configuration;
            }

            if (!this.Device.Connected)
            {
                this.Device.Connect();
            }

            try
            {
                this.InitDevice();
            }
            catch (DeviceLicenseException)
            {
                this.Disconnect();
                throw;
            }
        }

        /// <summary>
        /// Acts on Device, so during manual entry it disconnects the manual device and leaves
        /// _realDevice untouched.
        /// </summary>
        public void Disconnect()
        {
            OdsTrace.Instance.WriteVerbose(System.Reflection.MethodBase.GetCurrentMethod().Name);
            this.Device.Disconnect();
        }

        /// <summary>
        /// Disconnects _realDevice even while manual entry is active. Unlike Disconnect, it skips
        /// the call when no real device exists.
        /// </summary>
        public void DisconnectAll()
        {
            OdsTrace.Instance.WriteVerbose(System.Reflection.MethodBase.GetCurrentMethod().Name);

            if (this._realDevice != null)
            {
                this._realDevice.Disconnect();
            }
        }

        /// <summary>
        /// An open link alone is not enough. DeviceInitialized must also be true, so a device whose
        /// InitDevice has not finished or has failed reads false.
        /// </summary>
        public bool Connected
        {
            get
            {
                if (this.Device == null)
                {
                    return false;
                }

                if (!this.Device.Connected)
                {
                    return false;
                }

                return this.DeviceInitialized;
            }            
        }

        protected void SetDeviceInitialized(bool value)
        {
            DeviceInitialized = value;
        }

        /// <summary>
        /// Connecting means the driver link is open but initialization has not completed. For
        /// example, Device.Connected true with DeviceInitialized false gives Connecting.
        /// </summary>
        public ConnectionState ConnectionState
        {
            get
            {
                if (Connected)
                {
                    return ConnectionState.Connected;
                }

                if (this.Device != null && this.Device.Connected)
                {
                    return ConnectionState.Connecting;
                }

                return ConnectionState.NotConnected;
            }
        }

        public void ConnectAsync()
        {
            ConnectAsync(null);
        }

        /// <summary>
        /// Starts the driver's asynchronous connect. Initialization and the ConnectCompleted
        /// notification follow in Device_ConnectCompleted. If BeforeConnect cancels,
        /// ConnectCompleted is still raised with Cancelled set.
        /// </summary>
        public void ConnectAsync(object configuration)
        {
            if (this._connecting)
            {
                return;
            }

            // The flag is raised before any other check, so a second call made during an attempt
            // returns at once. It is cleared on completion, on failure or when `BeforeConnect` cancels.
            this._connecting = true;

            if (this.Disposing)
            {
                return;
            }

            OdsTrace.Instance.WriteVerbose(System.Reflection.MethodBase.GetCurrentMethod().Name);

            if (!this.OnBeforeConnect())
            {
                this._connecting = false;
                this.OnConnectCompleted(new AsyncCompletedEventArgs(null, true, null));
                return;
            }

            try
            {
                if (configuration != null)
                {
                    this.Configuration = configuration;
                }

                // A null Device can only occur with manual entry off and no real device, for
                // example after the driver raised Disposed. A fallback demo device is built in
                // that case.
                if (this.Device == null)
                {
                    this.CreateDevice(new DeviceOptions("T1 Demo", 0));
                }

                // Subscribed just before starting, so the completion handler can unsubscribe
                // itself. The catch block undoes the subscription if starting throws.
                this.Device.ConnectCompleted += this.Device_ConnectCompleted;
                this.Device.ConnectAsync();
            }
            catch
            {
                if (this.Device != null)
                {
                    this.Device.ConnectCompleted -= this.Device_ConnectCompleted;
                }
                this._connecting = false;
                throw;
            }
        }

        /// <summary>
        /// Handles completion of the driver's asynchronous connect and decides what
        /// ConnectCompleted reports. Errors and cancellations are passed on unchanged. On success
        /// the device is initialized first, and a failure during that step is reported as an error.
        /// </summary>
        private void Device_ConnectCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Unsubscribing first means a later ConnectAsync does not stack a second handler on
            // the same device.
            this.Device.ConnectCompleted -= this.Device_ConnectCompleted;

            if (e.Error != null || e.Cancelled)
            {
                this.OnConnectCompleted(e);
                this._connecting = false;
                return;
            }

            try
            {
                OdsTrace.Instance.WriteVerbose("Device_ConnectCompleted says: Invoking InitDevice (if not disposing).");
                // InitDevice runs through the synchronizer and is skipped if Dispose has started
                // in the meantime.
                Synchronizer.GetInstance().Invoke(new System.Threading.ThreadStart(() =>
                    {
                        if (!Disposing)   
                        {
                            this.InitDevice();     
                        }
                    }));
                this.OnConnectCompleted(e);
            }
            catch (Exception ex)
            {
                // The initialization exception replaces the success result. The link is closed
                // before subscribers hear about the failure.
                AsyncCompletedEventArgs asyncEx = new AsyncCompletedEventArgs(ex, e.Cancelled, e.UserState);
                this.Disconnect();
                this.OnConnectCompleted(asyncEx);
            }

            this._connecting = false;
        }

        /// <summary>
        /// Forwards the cancel request to the current Device. The outcome arrives through
        /// ConnectCompleted.
        /// </summary>
        public void ConnectAsyncCancel()
        {
            OdsTrace.Instance.WriteVerbose(System.Reflection.MethodBase.GetCurrentMethod().Name);
            this.Device.ConnectAsyncCancel();
        }

        /// <summary>
        /// Nothing is raised once disposing has started. Otherwise the outcome is logged, and
        /// subscribers are called through the synchronizer's Synchronize.
        /// </summary>
        protected void OnConnectCompleted(AsyncCompletedEventArgs e)
        {
            OdsTrace.Instance.WriteVerbose("DeviceBase.OnConnectCompleted");

            if (Disposing)
            {
                OdsTrace.Instance.WriteVerbose("DeviceBase.OnConnectCompleted says goodbye, because [Disposing].");
                return;
            }

            if (e.Cancelled)
            {
                OdsTrace.Instance.WriteVerbose("DeviceBase.OnConnectCompleted says; Connect was Cancelled");
            }

            if (e.Error != null)
            {
                OdsTrace.Instance.WriteVerbose("DeviceBase.OnConnectCompleted says: Connect error: " + e.Error.Message);
            }

            if (this.ConnectCompleted != null)
            {
                Synchronizer sync = Synchronizer.GetInstance();

                sync.Synchronize(s =>
                    {
                        // The handler is read again inside the synchronized callback, so a
                        // subscriber removed between the outer check and this call is not invoked.
                        AsyncCompletedEventHandler handler = this.ConnectCompleted;
                        if (handler != null)
                        {
                            handler(this, e);
                        }
                    });
            }
        }

        public event AsyncCompletedEventHandler ConnectCompleted;

        /// <summary>
        /// The command comes from Command&lt;T&gt;.Request, which throws if the device is not
        /// connected or has no init service. In that case DeviceInitialized stays false and
        /// Connected keeps returning false.
        /// </summary>
        protected virtual void InitDevice()
        {
            OdsTrace.Instance.WriteVerbose("DeviceBase.InitDevice() says hello");

            IAudiometerInitCommand cmd = Command<IAudiometerInitCommand>.Request(this.Device);
            this.Device.Execute(cmd);
            DeviceInitialized = true;
        }

        public bool IsBusy
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                if (this.Device == null)
                {
                    return false;
                }

                return this.Device.IsBusy;
            }
        }

        /// <summary>
        /// Returns null unless a device exists and its link is open. Initialization is not
        /// required.
        /// </summary>
        public Device Status
        {
            get
            {
                if (this.Device != null && this.Device.Connected)
                {
                    return this.Device.DeviceInfo;
                }

                return null;
            }
        }

        /// <summary>
        /// Each read runs a fresh device-info command on the current Device. It throws through
        /// Command&lt;T&gt;.Request when the device is not connected.
        /// </summary>
        public IDictionary<string, string> DeviceInfoStrings
        {
            get
            {
                OdsTrace.Instance.WriteVerbose(System.Reflection.MethodBase.GetCurrentMethod().Name);

                IGetDeviceInfoCommand cmd = Command<IGetDeviceInfoCommand>.Request(this.Device);

                this.Device.Execute(cmd);

                return cmd.DeviceInformation;
            }
        }

        /// <summary>
        /// The scanners are held weakly. Once nothing else references one, the next property read
        /// creates a new instance.
        /// </summary>
        private readonly WeakReference<IDeviceScan> _wrDeviceScan = new WeakReference<IDeviceScan>(null);
        private readonly WeakReference<IUsbDeviceScan> _wrUsbDeviceScan = new WeakReference<IUsbDeviceScan>(null);

        /// <summary>
        /// Lazily creates a DeviceScanner, or recreates it if the previous one was collected.
        /// Callers that need the same instance across calls must keep their own reference.
        /// </summary>
        public IDeviceScan DeviceScan
        {
            get
            {
                IDeviceScan scanner = _wrDeviceScan.Target;

                if (scanner == null)
                {
                    _wrDeviceScan.Target = scanner = new DeviceScanner();
                }

                return scanner;
            }
        }

        public IUsbDeviceScan UsbDeviceScan
        {
            get
            {
                IUsbDeviceScan scanner = _wrUsbDeviceScan.Target;

                if (scanner == null)
                {
                    _wrUsbDeviceScan.Target = scanner = new UsbDeviceScan();
                }

                return scanner;
            }
        }

        #endregion

        #region IMeasurementDevice
        /// <summary>
        /// Builds a new snapshot on each read from the current Device's info, with the serial
        /// number converted to a string.
        /// </summary>
        public DeviceInfo DeviceInfo => GetDeviceInfo();
        IDeviceInfo IMeasurementDevice.DeviceInfo => GetDeviceInfo();

        /// <summary>
        /// Writes straight into the current Device's info object, so during manual entry it changes
        /// the manual device.
        /// </summary>
        public void SetSerialNumber(long serialNumber)
        {
            this.Device.DeviceInfo.SerialNumber = serialNumber;
        }

        public void SetDateOfLastCalibration(DateTime dateOfLastCalibration)
        {
            this.Device.DeviceInfo.DateOfLastCalibration = dateOfLastCalibration;
        }

        private DeviceInfo GetDeviceInfo()
        {
            return new DeviceInfo(
                this.Device.DeviceInfo.Name,
                this.Device.DeviceInfo.SerialNumber.ToString(),
                this.Device.DeviceInfo.DateOfLastCalibration);
        }

        /// <summary>
        /// Every instance reports the same fixed type id.
        /// </summary>
        public short DeviceTypeId => 3;

        #endregion

        #region Version

        /// <summary>
        /// Runs the same device-info command as DeviceInfoStrings but returns its version.
        /// </summary>
        public Version Version
        {
            get
            {
                OdsTrace.Instance.WriteVerbose(System.Reflection.MethodBase.GetCurrentMethod().Name);

                IGetDeviceInfoCommand cmd = Command<IGetDeviceInfoCommand>.Request(this.Device);

                this.Device.Execute(cmd);

                return cmd.DeviceVersion;
            }
        }
        #endregion

        /// <summary>
        /// Weakly cached firmware wrapper. It is cleared whenever the real device is replaced
        /// through the Device setter.
        /// </summary>
        private readonly WeakReference<IFirmware> _wrFirmware = new WeakReference<IFirmware>(null);
        #region Firmware

        /// <summary>
        /// Gets the firmware object
        /// The firmware object is regenerated when a new device is created
        /// </summary>
        public IFirmware Firmware
        {
            // A new Firmware wrapper is built around the device's upgrade service when the weak
            // target is empty. The service request throws if the device is not connected or has no
            // upgrade service.
            get
            {
                IFirmware firmware = this._wrFirmware.Target;
                if (firmware == null)
                {
                    var upgradeFirmware = Command<IUpgradeFirmware>.Request(this.Device);

                    if (upgradeFirmware == null)
                    {
                        throw new NotSupportedException(ResourceStrings.FirmwareUpgradeNotSupported);
                    }

                    this._wrFirmware.Target = firmware = new Firmware(upgradeFirmware);
                }
                return firmware;
            }
        }
        #endregion

        #region License

        /// <summary>
        /// Returns false with a null array when there is no open link. Otherwise a single read
        /// command is executed once per block number 0 through 15, and LicenseData is read from it
        /// after the last block.
        /// </summary>
        public bool ReadLicenseFromDevice(out byte[] encryptedLicense)
        {
            int numberOfLicenseBlockToReadFromDevice = 16;
            encryptedLicense = null;
            if (this.Device != null && this.Device.Connected)
            {
                var readLicenseDataCommand = Command<IReadLicenseDataCommand>.Request(this.Device);
                if (readLicenseDataCommand != null)
                {
                    for (int blockNo = 0; blockNo < numberOfLicenseBlockToReadFromDevice; blockNo++)
                    {
                        readLicenseDataCommand.BlockNo = blockNo;
                        this.Device.Execute(readLicenseDataCommand);
                    }
                    encryptedLicense = readLicenseDataCommand.LicenseData;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses _realDevice even during manual entry. Returns null when that device does not
        /// implement ILicensing, and the custom schema name when no schema has all of its features
        /// enabled.
        /// </summary>
        public string GetDeviceLicensingSchemaName()
        {
            string schemaName = null;
            var configurationWithLicensing = _realDevice as ILicensing;
            if (configurationWithLicensing != null)
            {
                bool schemaFound = true;
                // Schemas are tried from the largest feature list down, and the first fully
                // enabled one wins. For example, with A = {f1,f2,f3} and B = {f1}, a disabled f3
                // rejects A, and B is returned if f1 is enabled.
                foreach (var schema in configurationWithLicensing.LicenseSchemas.OrderByDescending(entry => entry.Value.Count))
                {
                    schemaFound = true;
                    schemaName = schema.Key;
                    foreach (var feature in schema.Value)
                    {
                        // A feature counts only when the check yields exactly true. An empty
                        // feature list matches at once, and an empty schema set returns null.
                        if (LazySingletonBase<FeatureLicenseControl>.Instance.IsFeatureEnabled(feature) != true)
                        {
                            schemaFound = false;
                            break;
                        }
                    }
                    if (schemaFound == true)
                    {
                        break;
                    }
                }
                if (schemaFound == false)
                {
                    schemaName = ResourceStrings.CustomSchemaName;
                }
            }
            return schemaName;
        }
        #endregion

        /// <summary>
        /// Uses the weakly cached control if it is still alive, and otherwise requests it from the
        /// current Device. The result is stored back in the cache before being returned.
        /// </summary>
        public IAudSoundControl AudSoundControl
        {
            get
            {
                IAudSoundControl audSoundControl = this.WrAudSoundControl.Target ?? Command<IAudSoundControl>.Request(this.Device);

                if (audSoundControl == null)
                {
                    throw new NotSupportedException(ResourceStrings.NoAudSoundControl);
                }

                this.WrAudSoundControl.Target = audSoundControl;

                return audSoundControl;
            }
        }

        /// <summary>
        /// Cleared when a device reports Connected and when the real device is replaced. The next
        /// AudSoundControl read then asks the current driver again.
        /// </summary>
        protected WeakReference<IAudSoundControl> WrAudSoundControl = new WeakReference<IAudSoundControl>(null);
        /// <summary>
        /// Subscribed to the driver's ConnectedChanged. A Connected state refreshes caches, records
        /// usage and closes warnings. A NotConnected state goes to OnConnectedChanged, and any
        /// other state does nothing here.
        /// </summary>
        private void device_ConnectedChanged(DeviceConnectionState state)
        {
            if (state == DeviceConnectionState.Connected)
            {
                this.WrAudSoundControl.Target = null;

                // The recorded feature name is built from MakeModel. An Astera 2 variant adds a
                // "2" suffix, and a model equal to the Audiometer resource string is recorded
                // under a fixed Itera name.
                if ((this.Device is AlligatorDevice) && ((AlligatorDevice)this.Device).IsAstera2)
                {
                    Diagnostics.TrackingAnalyst.Instance.TrackFeature("AudDeviceConnect." + this.DeviceInfo.MakeModel + "2");
                }
                else if (this.DeviceInfo.MakeModel == ResourceStrings.Audiometer)
                {
                    Diagnostics.TrackingAnalyst.Instance.TrackFeature("AudDeviceConnect.Itera");
                }
                else
                {
                    Diagnostics.TrackingAnalyst.Instance.TrackFeature("AudDeviceConnect." + this.DeviceInfo.MakeModel);
                }

                // Closing warnings is routed through the synchronizer, like other UI-facing work
                // in this class.
                Synchronizer.GetInstance("DeviceBase.device_ConnectedChanged").Synchronize(
                    e => ExceptionHandler.CloseWarnings());
            }

            if (state == DeviceConnectionState.NotConnected)
            {
                this.OnConnectedChanged();
            }
        }

        /// <summary>
        /// A drop before initialization has finished raises nothing. After initialization, a closed
        /// link clears DeviceInitialized before subscribers are notified, so Connected already
        /// reads false inside their handlers.
        /// </summary>
        protected virtual void OnConnectedChanged()
        {
            if (!DeviceInitialized)
            {
                return;
            }

            if (!this.Device.Connected)
            {
                this.SetDeviceInitialized(false);
            }

            if (this.ConnectedChanged != null)
            {
                // Raised through the synchronizer and skipped if disposing starts before the
                // callback runs.
                Synchronizer.GetInstance("DeviceBase.OnConnectedChanged").Synchronize(
                    e =>
                    {
                        EventHandler eh = this.ConnectedChanged;
                        if (eh != null && !this.Disposing)
                        {
                            eh(this, EventArgs.Empty);
                        }
                    });
            }
        }

        public event EventHandler ConnectedChanged;

        #region DeviceDetectionEvent

        /// <summary>
        /// Carries the detected audiometer type together with ready-made options whose DeviceName
        /// is one that CreateDevice recognises.
        /// </summary>
        public event EventHandler<Tuple<Audiometers, DeviceOptions>> DeviceDetectedEvent;

        /// <summary>
        /// Maps the audiometer type to its detector and DeviceName. If that detector is still
        /// connected, it builds SilabsPortOptions with the matching product id and announces them.
        /// Types without a detector return at once.
        /// </summary>
        private void PerformAutoConnect(Audiometers audiometerType)
        {           
            UsbDeviceDetector deviceDetector;            
            string deviceName = null;
            switch (audiometerType)
            {
                case Audiometers.Astera:
                    deviceDetector = _asteraDeviceDetector;
                    deviceName = "Alligator";
                    break;
                case Audiometers.Auricals:
                    deviceDetector = _auricalDeviceDetector;
                    deviceName = "AURICAL Aud";
                    break;
                case Audiometers.Dragonfly:                
                    deviceDetector = _dragonflyDeviceDetector;
                    deviceName = "Jaltatec Cyrotia A450";
                    break;                    
                default:
                    return;
            }

            if (deviceDetector.Connected)
            {
                string displayName;
                int productId;
                switch (audiometerType)
                {
                    case Audiometers.Astera:
                        // Astera gets a separate display name, while its DeviceName selects
                        // AlligatorDevice in CreateDevice. The other two types reuse their
                        // DeviceName for display.
                        productId = AlligatorDevice.Alligator_USB_PID;
                        displayName = "Astera";
                        break;
                    case Audiometers.Auricals:
                        productId = SparcAudDevice.Sparc_USB_PID;
                        displayName = deviceName;
                        break;
                    case Audiometers.Dragonfly:
                        {
                            productId = SparcAudDevice.Dragonfly_USB_PID;                        
                            displayName = deviceName;
                        }
                        break;
                    default:
                        return;
                }

                DeviceOptions devOptions = new SilabsPortOptions(productId) { DeviceName = deviceName, DisplayName = displayName };
                DeviceDetected(audiometerType, deviceDetector.Connected, devOptions);
            }
        }

        /// <summary>
        /// Unplug events are ignored. A plug event is announced unless an initialized
        /// Dragonfly-type SparcAudDevice is already connected. Exceptions are swallowed so they do
        /// not leave the detector's callback.
        /// </summary>
        private void DragonflyDeviceDetector_ConnectedChanged(bool connected)
        {
            if (!connected)
            {
                return;
            }            

            var dev = RealDevice as SparcAudDevice;
            if (Connected && dev != null && dev.IsDragonfly) 
            {
                return;
            }

            try
            {
                PerformAutoConnect(Audiometers.Dragonfly);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same pattern as the Dragonfly handler, but it skips when the connected SparcAudDevice is
        /// not a Dragonfly. The two types share a device class and are told apart by IsDragonfly.
        /// </summary>
        private void AuricalDeviceDetector_ConnectedChanged(bool connected)
        {
            if (!connected)
            {
                return;
            }

            var dev = RealDevice as SparcAudDevice;
            if (Connected && dev != null && !dev.IsDragonfly)
            {
                return;
            }

            try
            {
                PerformAutoConnect(Audiometers.Auricals);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Skips when any initialized AlligatorDevice is connected. Otherwise it announces the
        /// plugged-in device and swallows any exception.
        /// </summary>
        private void AsteraDeviceDetector_ConnectedChanged(bool connected)
        {
            if (!connected)
            {
                return;
            }

            var dev = RealDevice as AlligatorDevice;
            if (Connected && dev != null)
            {
                return;
            }

            try
            {
                PerformAutoConnect(Audiometers.Astera);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Announces only while the detector still reports connected.
        /// </summary>
        private void DeviceDetected(Audiometers audiometer, bool connected, DeviceOptions devOptions)
        {
            if (connected)
            {
                this.DeviceDetectedEvent?.Invoke(this, new Tuple<Audiometers, DeviceOptions>(audiometer, devOptions));
            }                    
        }
        #endregion

        #region Careful with the datatypes returned

        /// <summary>
        /// Driver errors are dropped while a DeviceScan scanner is alive and busy. Otherwise they
        /// go to the synchronizer, whose ErrorReceived is forwarded back to this class's
        /// ErrorReceived by the handler from VerifyErrorHandlerInitialized.
        /// </summary>
        private void device_ErrorReceived(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            if (_wrDeviceScan != null && _wrDeviceScan.IsAlive && _wrDeviceScan.Target.IsBusy)
            {
                return;
            }

            Synchronizer.GetInstance().OnErrorReceived(e.Exception);
        }

        public event System.Threading.ThreadExceptionEventHandler ErrorReceived;

        /// <summary>
        /// Lets subclasses announce a firmware upgrade with the device's current version, the new
        /// version and the minimum version.
        /// </summary>
        protected void OnFirmwareUpgradeAvailable(Version deviceVersion, Version newVersion, Version minimumVersion)
        {
            OdsTrace.Instance.WriteVerbose(System.Reflection.MethodBase.GetCurrentMethod().Name + @": " + newVersion);
            this.FirmwareUpgradeAvailable?.Invoke(this, new FirmwareUpgradeAvailableEventArgs(deviceVersion, newVersion, minimumVersion));
        }

        public event EventHandler<FirmwareUpgradeAvailableEventArgs> FirmwareUpgradeAvailable;
        #endregion

        public event System.EventHandler<RequestLicenseKeyEventArgs> RequestLicenseKey;

        /// <summary>
        /// Subclasses call this to ask subscribers for a license key through the event arguments.
        /// It does nothing when there are no subscribers.
        /// </summary>
        protected virtual void OnRequestLicenseKey(RequestLicenseKeyEventArgs e)
        {
            this.RequestLicenseKey?.Invoke(this, e);
        }
        #endregion

        #region Event methods

        public event CancelEventHandler BeforeConnect;

        /// <summary>
        /// Runs before both Connect and ConnectAsync. Any BeforeConnect subscriber can set Cancel
        /// to stop the attempt, and the method returns true only when none did.
        /// </summary>
        protected bool OnBeforeConnect()
        {
            this.VerifyErrorHandlerInitialized();

            CancelEventHandler eh = this.BeforeConnect;
            CancelEventArgs e = new CancelEventArgs();

            if (eh != null)
            {
                eh(this, e);
            }

            return !e.Cancel;
        }
        #endregion

        #region IDisposable

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Finalization is suppressed because Dispose(true) has already released the devices,
            // detectors and subscriptions.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="disposing">A value indicating if all references should be disposed or not.</param>
        protected override void Dispose(bool disposing)
        {
            // Set before any cleanup, so connect callbacks and event raisers that are still
            // running see the flag and stop.
            this.Disposing = disposing;

            try
            {
                OdsTrace.Instance.WriteInfo("Dispose");

                if (disposing)
                {
                    // Only scanners that have not been collected are disposed, and only if they
                    // implement IDisposable.
                    if (_wrDeviceScan.IsAlive)
                    {
                        IDisposable scanner = _wrDeviceScan.Target as IDisposable;

                        if (scanner != null)
                        {
                            scanner.Dispose();
                        }
                    }

                    if (_wrUsbDeviceScan.IsAlive)
                    {
                        IDisposable scanner = _wrUsbDeviceScan.Target as IDisposable;

                        if (scanner != null)
                        {
                            scanner.Dispose();
                        }
                    }

                    // Both the real and the manual device are disposed and set to null, so Device
                    // returns null afterwards.
                    if (_realDevice != null)
                    {
                        _realDevice.Dispose();
                        _realDevice = null;
                    }

                    if (_manualDevice != null)
                    {
                        _manualDevice.Dispose();
                        _manualDevice = null;
                    }

                    if (this.deviceEvents != null)
                    {
                        this.deviceEvents.Dispose();
                        this.deviceEvents = null;
                    }

                    // Each detector is unsubscribed before it is disposed.
                    if (this._dragonflyDeviceDetector != null)
                    {
                        this._dragonflyDeviceDetector.ConnectedChanged -= DragonflyDeviceDetector_ConnectedChanged;
                        this._dragonflyDeviceDetector.Dispose();
                    }

                    if (this._auricalDeviceDetector != null)
                    {
                        this._auricalDeviceDetector.ConnectedChanged -= AuricalDeviceDetector_ConnectedChanged;
                        this._auricalDeviceDetector.Dispose();
                    }

                    if (this._asteraDeviceDetector != null)
                    {
                        this._asteraDeviceDetector.ConnectedChanged -= AsteraDeviceDetector_ConnectedChanged;
                        this._asteraDeviceDetector.Dispose();
                    }
                }
            }
            finally
            {
                // Runs in finally, so the Component base is disposed even if part of the cleanup
                // throws.
                base.Dispose(disposing);
            }
        }

        #endregion

        #region Nested type: Command

        /// <summary>
        /// Requests typed services from a device. Both members throw DeviceException when the
        /// device's link is closed, so callers only get answers from connected devices.
        /// </summary>
        internal static class Command<T> where T : class
        {
            internal static bool HasService(IAudDevice<IDeviceOptions> device)
            {
                if (!device.Connected)
                {
                    throw new DeviceException(ResourceStrings.NotConnected);
                }

                // Reports whether the device offers T, without fetching it.
                return device.HasService(typeof(T));
            }

            /// <summary>
            /// Returns the service for T, or throws NotSupportedException when the device returns
            /// nothing or a non-T object, so callers never receive null.
            /// </summary>
            internal static T Request(IAudDevice<IDeviceOptions> device)
            {
                if (!device.Connected)
                {
                    throw new DeviceException(ResourceStrings.NotConnected);
                }

                T command = device.GetService(typeof(T)) as T;

                if (command == null)
                {
                    throw new NotSupportedException(GetNotSupportedMessage());
                }

                return command;
            }

            /// <summary>
            /// Builds the unsupported-service message from T's FeatureNameAttribute text when one
            /// is present, including an inherited one. Otherwise it falls back to the type name,
            /// for example IAudSoundControl.
            /// </summary>
            private static string GetNotSupportedMessage()
            {
                if (typeof(T).GetCustomAttributes(typeof(FeatureNameAttribute), true).Length == 0)
                {
                    return string.Format(
                        CultureInfo.InvariantCulture,
                        ResourceStrings.NotSupportedFormatString,
                        typeof(T).Name);
                }

                FeatureNameAttribute name = (FeatureNameAttribute)typeof(T).GetCustomAttributes(
                    typeof(FeatureNameAttribute),
                    true)[0];

                return string.Format(
                    CultureInfo.InvariantCulture,
                    ResourceStrings.NotSupportedFormatString,
                    name.Text);
            }
        }
        #endregion
    }
}
