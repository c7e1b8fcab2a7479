/*
 * Presents one audiometer connection as a single object and drives it through typed commands. Most
 * operations request a command object for Device, fill it in, call Device.Execute and read the
 * results back from the same object. Device events come in through handlers registered by name in
 * AddEventHandlers. They are raised again as this class's own events inside Synchronizer's
 * Synchronize, after tracing and, for measurement data, copying the points, swapping so channel 1
 * carries the stimulus, and remapping outputs. Each settings query refreshes the cached test mode
 * and stimulus channel, while sound statuses and the current client are cached separately and
 * connection changes reset the client. InitDevice keeps a fixed order: events off, license and
 * firmware checks, portable speech handling, base initialization, client lookup, then events on.
 */
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Drivers;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Utility;
using Client = IxbeVel.MeasurementMetaData.Interface.Client;
using VuDataEventArgs = BriteMex.Plugin.Aud.Data.VuDataEventArgs;
using BriteMex.Diagnostics;
using BriteMex.License;
using BriteMex.Data.License;
using TraceLevel = System.Diagnostics.TraceLevel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
#region Using directives
#endregion

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Main class for the Audio Device
    /// </summary>
    [LicenseProvider(typeof(HWLicenseProvider))]
    public class AudioDevice : DeviceBase, IAudioDevice, IAudioDeviceSimple, IDeviceService
    {
        private readonly HWLicenseProvider _licenseProvider = new HWLicenseProvider("xetalicense.config");
        /// <summary>
        /// Set by CreateDevice and cleared by the first MeasurementSettingsChanged event raised
        /// afterwards. While it is true, that event carries the full settings in both its full and
        /// delta slots.
        /// </summary>
        private bool _fullRefreshSetting;
        /// <summary>
        /// Created lazily by the DeviceCapabilities getter. It is kept when a new device is
        /// created; only its transducer list is cleared then.
        /// </summary>
        private CDeviceCapabilities _deviceCapabilities;
        /// <summary>
        /// Filled with the settings read from the device just before manual entry is switched on,
        /// while the device was still connected and controllable.
        /// </summary>
        private IMeasurementSettings _realDeviceMeasurementSettings;
        /// <summary>
        /// Cached test mode, refreshed by every GetMeasurementSettings call and every settings
        /// event. SetSpeechMeasurementType trusts it without querying again.
        /// </summary>
        private AudiometerTestMode _lastTestMode;
        /// <summary>
        /// Cached stimulus channel, refreshed together with _lastTestMode. GetStimulusChannel
        /// returns it as is, so it is only as fresh as the last query or settings event.
        /// </summary>
        private Channel _lastStimulusChannel;
        /// <summary>
        /// Last sound status seen for channel 1, written by sound status events and by live
        /// GetSoundStatus queries. It is returned when the device is disconnected.
        /// </summary>
        private SoundStatus _lastSoundStatus1;
        private SoundStatus _lastSoundStatus2;
        /// <summary>
        /// Nesting depth of SetMeasurementSettings. It is 0 outside the method, 1 during a call,
        /// and higher when a call re-enters the method before the previous one returns.
        /// </summary>
        private int _setMeasurementSettingsEntry;

        /// <summary>
        /// Constructor
        /// </summary>
        public AudioDevice()
        {
            OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name);
            // These defaults stand until the first settings query or settings event replaces them.
            _lastTestMode = AudiometerTestMode.PureTone;
            _lastStimulusChannel = Channel.Ch1;
            // This static flag is switched on for the whole process whenever any instance is
            // constructed, not per device.
            LimitOutput.LimitOutputActive = true;
        }

        /// <summary>
        /// Create a device for a give OS port
        /// </summary>
        /// <param name="deviceOptions">The options for the device, must be of
        /// type CommandDeviceOptions</param>
        protected override void CreateDevice(DeviceOptions deviceOptions)
        {
            // Set before base.CreateDevice, so that even a settings event raised while the device
            // is being created goes out as a full refresh.
            _fullRefreshSetting = true;
            base.CreateDevice(deviceOptions);
            if (_deviceCapabilities != null)
            {
                // Only the transducer list is dropped, so capabilities reread it from the new
                // device while the capabilities object itself is reused.
                _deviceCapabilities.ClearTransducerList();
            }
        }

        protected override void AddEventHandlers()
        {
            // Base handlers are registered first. ManualEntry calls this method again after
            // switching, so the registration is repeated on each switch.
            base.AddEventHandlers();

            // The strings must match the event names exposed by the device object. Each handler
            // below forwards to an On method that raises this class's own event.
            AddEventHandler("MeasurementDataChanged",
                new EventHandler<MeasurementDataChangedEventArgs>(device_MeasurementDataChanged));
            AddEventHandler("MeasurementSettingsChanged",
                new EventHandler<MeasurementSettingsEventArgs>(device_MeasurementSettingsChanged));
            AddEventHandler("PatientResponse",
                new EventHandler<PatientResponseEventArgs>(device_PatientResponse));
            AddEventHandler("ClientChanged",
                new Action<string>(device_ClientChanged));
            AddEventHandler("VuMeterChanged",
                new EventHandler<VuDataEventArgs>(device_VuMeterChanged));
            AddEventHandler("SoundStatusChanged",
                new EventHandler<SoundStatusEventArgs>(device_SoundStatusChanged));
        }

        /// <summary>
        /// Gets a value indicating whether storing tone data is forbidden in the current test mode.
        /// </summary>
        public bool IsStoreForbidden
        {
            get
            {
                // When disconnected, storing is reported as forbidden without sending any query to
                // the device.
                if (!Connected)
                {
                    return true;
                }
                IMeasurementSettings measurementSettings;
                // This executes a device command on every property read and, as a side effect,
                // refreshes the cached test mode and stimulus channel.
                GetMeasurementSettings(out measurementSettings);
                AudiometerTestMode testMode = measurementSettings.MeasCond.TestMode;
                // Forbidden only when both conditions hold. For example, a device without tone
                // storage in PureTone mode gives true, the same device in Speech mode gives false,
                // and a device with tone storage always gives false here.
                return (!DeviceCapabilities.CanStoreToneData)
                       && (testMode == AudiometerTestMode.Masking
                           || testMode == AudiometerTestMode.PureTone
                           || testMode == AudiometerTestMode.HfaCalibration
                           || testMode == AudiometerTestMode.Hfa);
            }
        }

        /// <summary>
        /// Gets a class that describes the device's capabilities.
        /// </summary>
        public IDeviceCapabilities DeviceCapabilities
        {
            get
            {
                // The capabilities object is built on first use with this instance and then cached
                // until the instance is gone.
                return _deviceCapabilities ?? (_deviceCapabilities = new CDeviceCapabilities(this));
            }
        }

        /// <summary>
        /// Gets a value indicating whether the device can be controlled.
        /// </summary>
        /// <remarks>
        /// If <value>true</value>, you may start/stop tones and
        /// change measurement conditions.
        /// If <value>false</value>, then then only view current settings.
        /// </remarks>
        public bool CanBeControlled
        {
            get { return DeviceCapabilities.CanBeControlled; }
        }

        /// <summary>
        /// Gets a value indicating whether or not the device supports storing Speech data
        /// </summary>
        public bool CanStoreSpeechData
        {
            get { return DeviceCapabilities.CanStoreSpeechData; }
        }

        /// <summary>
        /// Can the application set the speech measurement type to Free-field or headphones?
        /// </summary>
        public bool CanSetSpeechMeasurementType
        {
            get { return DeviceCapabilities.CanSetSpeechMeasurementType; }
        }

        /// <summary>
        /// Get the type of audiometer
        /// </summary>
        public Audiometers Audiometer
        {
            get { return DeviceCapabilities.Audiometer; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to use manual entry
        /// </summary>
        public bool ManualEntry
        {
            get
            {
                return GetManualEntry();
            }
            set
            {
                // Setting the same mode again returns early, so none of the reconnection work
                // below runs.
                bool prevMode = GetManualEntry();
                if (prevMode == value)
                {
                    return;
                }
                // When manual entry is being switched on while a controllable device is connected,
                // the live settings are saved and the audiometer core is deactivated before the
                // mode changes.
                if (!prevMode
                    && Device != null
                    && Device.Connected
                    && DeviceCapabilities.CanBeControlled)
                {
                    GetMeasurementSettings(out _realDeviceMeasurementSettings);
                    DeactivateAudiometer();
                }

                // Connection state is sampled on both sides of SetManualEntry. ConnectedChanged is
                // raised only when switching the mode actually changed it.
                bool wasConnected = (Device != null) && Device.Connected;
                SetManualEntry(value);
                bool isConnected = (Device != null) && Device.Connected;
                if (wasConnected != isConnected)
                {
                    OnConnectedChanged();
                }

                // The device counts as initialized exactly when it is connected after the switch.
                SetDeviceInitialized((Device != null) && Device.Connected);
                // Enable event handling
                AddEventHandlers();
                // Instead of calling this method, we set it to null, which will reset the
                // sound control (because then it will be reset to some default value)
                // This is done here, because we can't call SetupOutput at the time InitDevice is
                // called (it results in "Received states from the device are corrupt.
                // Please use the Firmware Uploader to recover the device.")
                WrAudSoundControl.Target = null;
            }
        }

        /// <summary>
        /// Happens on every package with new vumeter info
        /// </summary>
        public event EventHandler<VUMeterChangedEventArgs> VuMeterChanged;

        /// <summary>
        /// Event handler tasked with invoking the event handler in the correct
        /// synchronization context.
        /// </summary>
        /// <param name="dbCh1">VUMeter value for Channel 1 (dB)</param>
        /// <param name="dbCh2">VUMeter value for Channel 2 (dB)</param>
        private void OnVuMeterChanged(float dbCh1, float dbCh2, float dBMic)
        {
            // If the event is null, then there is no use in doing this work
            if (VuMeterChanged != null)
            {
                // Synchronize this call
                Synchronizer.GetInstance().Synchronize(
                    delegate
                    {
                        // The delegate runs later on the synchronized context, so the handler is
                        // copied to a local. A subscriber leaving in between then cannot cause a
                        // null call.
                        EventHandler<VUMeterChangedEventArgs> verif = VuMeterChanged;

                        if (verif != null)
                        {
                            // The three dB values are passed through unchanged from the device's
                            // VU packet fields VuCh1, VuCh2 and VuMic.
                            verif(this, new VUMeterChangedEventArgs(dbCh1, dbCh2, dBMic));
                        }
                    });
            }
        }

        /// <summary>
        /// Delegate version of VuMeterChanged
        /// </summary>
        private void device_VuMeterChanged(object sender, VuDataEventArgs e)
        {
            // Unpacks the device's VU event arguments and raises VuMeterChanged through the
            // synchronizer.
            OnVuMeterChanged(e.VuCh1, e.VuCh2, e.VuMic);
        }

        public event EventHandler<SoundStatusEventArgs> SoundStatusChanged;

        private void OnSoundStatusChanged(SoundStatus soundStatus1, SoundStatus soundStatus2, int timeStamp)
        {
            // The cache is written before the synchronized raise, so GetCachedSoundStatus sees the
            // new values at once, even if no one subscribes.
            _lastSoundStatus1 = soundStatus1;
            _lastSoundStatus2 = soundStatus2;

            // Unlike the other raisers, this one posts to the synchronizer even when nobody
            // listens. In that case it only writes a warning trace.
            Synchronizer.GetInstance().Synchronize(
                delegate
                {
                    if (SoundStatusChanged != null)
                    {
                        SoundStatusChanged(this, new SoundStatusEventArgs(soundStatus1, soundStatus2, timeStamp));
                    }
                    else
                    {
                        OdsTrace.Instance.WriteWarning("No-one is listening for AudioDevice.SoundStatusChanged!");
                    }
                });
        }

        private void device_SoundStatusChanged(object sender, SoundStatusEventArgs e)
        {
            // The timestamp from the device event is passed on unchanged.
            OnSoundStatusChanged(e.SoundStatus1, e.SoundStatus2, e.TimeStamp);
        }

        private void device_MeasurementSettingsChanged(object sender, MeasurementSettingsEventArgs e)
        {
            // Every device settings event goes through OnMeasurementSettings, which updates caches
            // and then decides whether to raise anything.
            OnMeasurementSettings(e);
        }

        /// <summary>
        /// If true, the firing of MeasurementSettingsChanged events is everything as usual.
        /// If false, no events will be fired.
        /// </summary>
        public bool MeasurementSettingsChangeEnabled { get; set; }

        private void OnMeasurementSettings(MeasurementSettingsEventArgs measurementSettingsEventArgs)
        {
            // Only the full settings are read here, for the caches and the trace. The delta part
            // is passed on untouched unless a full refresh is pending.
            IMeasCond measCond = measurementSettingsEventArgs.Full.MeasCond;
            ITonePoint tonePoint = measurementSettingsEventArgs.Full.TonePoint;
            // These caches are updated even when events are disabled, so GetStimulusChannel and
            // SetSpeechMeasurementType follow the device during initialization too.
            _lastTestMode = measCond.TestMode;
            _lastStimulusChannel = measCond.GetStimulusChannel();

            // The whole description below is built only at verbose trace level, because it makes
            // several condition calls and string concatenations.
            if (OdsTrace.Instance.Level >= TraceLevel.Verbose)
            {
                OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name + " (" +
                                               tonePoint.Freq1.ToString(CultureInfo.InvariantCulture) + "," +
                                               tonePoint.Intensity1.ToString(CultureInfo.InvariantCulture) + ")");

                string infoString = null;
                // The four setup checks are not exclusive. When several match, the last matching
                // one wins, since each assignment overwrites infoString.
                if (measCond.Is1ChannelBinaural(tonePoint.Intensity1, tonePoint.Intensity2))
                {
                    infoString = "Setup is 1 channel Binaural";
                }
                if (measCond.Is1ChannelMonaural(tonePoint))
                {
                    infoString = "Setup is 1 channel Monaural";
                }
                if (measCond.Is2ChannelBinaural(tonePoint.Intensity1, tonePoint.Intensity2))
                {
                    infoString = "Setup is 2 channel Binaural";
                }
                if (measCond.Is2ChannelMonaural(tonePoint.Intensity1, tonePoint.Intensity2))
                {
                    infoString = "Setup is 2 channel Monaural";
                }
                // If no setup check matched, infoString is still null. C# concatenation treats
                // null as empty, so the text then starts with ", CH1 is stimulus" or similar.
                if (measCond.IsChannel1StimulusSignal(tonePoint.Intensity1))
                {
                    infoString += ", CH1 is stimulus";
                    if (measCond.SignalOutput1.IsLeft())
                    {
                        infoString += " (left)";
                    }
                    else if (measCond.SignalOutput1.IsRight())
                    {
                        infoString += " (right)";
                    }
                    else if (measCond.SignalOutput1.IsBinaural())
                    {
                        infoString += " (Bin)";
                    }
                }
                if (measCond.IsChannel2StimulusSignal(tonePoint.Intensity2))
                {
                    infoString += ", CH2 is stimulus";
                    if (measCond.SignalOutput2.IsLeft())
                    {
                        infoString += " (left)";
                    }
                    else if (measCond.SignalOutput2.IsRight())
                    {
                        infoString += " (right)";
                    }
                    else if (measCond.SignalOutput2.IsBinaural())
                    {
                        infoString += " (Bin)";
                    }
                }
                // Only one masking remark is added. Channel 1 noise is checked before channel 2,
                // and "Masking is off" is written when neither is on.
                if (measCond.IsChannel1Noise(tonePoint.Intensity1))
                {
                    infoString += ", CH1 is Masking and on";
                }
                else if (measCond.IsChannel2Noise(tonePoint.Intensity2))
                {
                    infoString += ", CH2 is Masking and on";
                }
                else
                {
                    infoString += ", Masking is off";
                }
                OdsTrace.Instance.WriteInfo(infoString);
            }

            // The flag only detects re-entry on this path and writes a warning. It does not
            // prevent the nested call.
            if (callingSynchronize)
            {
                OdsTrace.Instance.WriteWarning("AudioDevice.OnMeasurementSettings says: Nested call to Synchronize(). " +
                                               "This is not a bug in itself, but it can make bugs hard to track down.");
            }
            // The flag is set before Synchronize and cleared after it returns. An exception thrown
            // from the synchronized call would leave it set.
            callingSynchronize = true;
            Synchronizer.GetInstance().Synchronize(
                delegate
                {
                    // Events are dropped while MeasurementSettingsChangeEnabled is false, for
                    // example during InitDevice. The pending full refresh is not used up by a
                    // dropped event.
                    if (MeasurementSettingsChanged != null && MeasurementSettingsChangeEnabled)
                    {
                        if (_fullRefreshSetting)
                        {
                            // The full-refresh flag is cleared inside the synchronized call. Only
                            // the first event actually delivered after CreateDevice carries the
                            // full settings as its delta.
                            _fullRefreshSetting = false;
                            // The full settings object is cast to the delta interface, so
                            // subscribers see every field as changed. The object must implement
                            // IDeltaMeasurementSettings, or the cast throws.
                            MeasurementSettingsEventArgs e = new MeasurementSettingsEventArgs(
                                measurementSettingsEventArgs.Full,
                                (IDeltaMeasurementSettings)measurementSettingsEventArgs.Full);
                            MeasurementSettingsChanged(this, e);
                        }
                        else
                        {
                            MeasurementSettingsChanged(this, measurementSettingsEventArgs);
                        }
                    }
                });
            callingSynchronize = false;
        }

        /// <summary>
        /// Marks that OnMeasurementSettings is inside its Synchronize call, used only to detect and
        /// trace nested calls.
        /// </summary>
        private bool callingSynchronize = false;

        /// <summary>
        /// Raises the ConnectedChanged event.
        /// </summary>
        protected override void OnConnectedChanged()
        {
            // Indicate that the client stored should be requested again.
            OdsTrace.Instance.WriteVerbose("AudioDevice.OnConnectedChanged() " + Connected);
            // Clearing the cached client makes the next read of Client query the device again.
            // _currentClientId is left as it is.
            _client = Client.Empty;

            base.OnConnectedChanged();
        }

        /// <summary>
        /// Happens when the measurement settings of the device change.
        /// </summary>
        public event EventHandler<MeasurementSettingsEventArgs> MeasurementSettingsChanged;

        /// <summary>
        /// Delegate version of PatientResponse
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event array</param>
        private void device_PatientResponse(object sender, PatientResponseEventArgs e)
        {
            OnPatientResponse(e);
        }

        /// <summary>
        /// Handle when a patient response event is recieved from the device
        /// </summary>
        /// <param name="e">Information about the patient response</param>
        private void OnPatientResponse(PatientResponseEventArgs e)
        {
            if (e == null)
            {
                // A null argument throws instead of being ignored. That also applies to simulated
                // responses passed in through SimulateResponder.
                throw new ArgumentNullException("e");
            }
            OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name + ": " + e);

            // Subscribers are checked once before posting, to skip the work, and again inside the
            // delegate, because they may have unsubscribed in between.
            if (PatientResponse != null)
            {
                Synchronizer.GetInstance().Synchronize(delegate
                    {
                        if (PatientResponse != null)
                        {
                            // Subscribers receive a new argument object built from the left, right
                            // and timestamp fields, not the device's own instance.
                            PatientResponse(this, new PatientResponseEventArgs(
                                                      e.LeftResponseOn, e.RightResponseOn, e.TimeStamp));
                        }
                    });
            }
        }

        /// <summary>
        /// Happens when exactly one of the ears responds
        /// 
        /// The event handler is where to check new curve min/max values for
        /// Left and Right ear.
        /// </summary>
        public event EventHandler<PatientResponseEventArgs> PatientResponse;

        public void SimulateResponder(PatientResponseEventArgs e)
        {
            // Only the Demo, StandAlone and Itera audiometer types accept simulated responses. For
            // any other type the call does nothing and raises no error.
            if (DeviceCapabilities.Audiometer == Audiometers.Demo
                || DeviceCapabilities.Audiometer == Audiometers.StandAlone
                || DeviceCapabilities.Audiometer == Audiometers.Itera)
            {
                OnPatientResponse(e);
            }
        }

        /// <summary>
        /// Flags the current client as saved.
        /// </summary>
        public void FlagCurrentClientAsSaved()
        {
            // Does nothing when disconnected or when the device lacks the flag-as-saved command.
            if (!Connected)
            {
                return;
            }
            try
            {
                if (Command<IFlagClientAsSavedCommand>.HasService(Device))
                {
                    IFlagClientAsSavedCommand command = Command<IFlagClientAsSavedCommand>.Request(Device);
                    // Reading CurrentClientID may itself run a device query when no client ID has
                    // been cached yet.
                    command.ClientId = CurrentClientID;
                    Device.Execute(command);
                }
            }
            catch (DeviceException)
            {
                // Flag saving "silently fails" if the current client was unable to be identified on the device.
            }
        }

        /// <summary>
        /// Current client.
        /// </summary>
        public Client Client
        {
            get
            {
                // The client is loaded lazily. It is reloaded after OnConnectedChanged resets it,
                // and also when the device reports no client, since that leaves it equal to
                // Client.Empty.
                if (_client == Client.Empty)
                {
                    UpdateCurrentClient();
                }
                return _client;
            }
        }

        /// <summary>
        /// Indicates that the current client changed.
        /// </summary>
        public event EventHandler ClientChanged;

        /// <summary>
        /// Raises the ClientChanged event.
        /// </summary>
        private void OnClientChanged(string clientId)
        {
            OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name + ": " + clientId);

            // The handler is captured before posting. The delegate refreshes the client from the
            // device first, so subscribers read the new client, and it skips both steps when
            // Device is null by then.
            EventHandler handler = ClientChanged;
            if (handler != null)
            {
                Synchronizer.GetInstance().Synchronize(
                    delegate
                        {
                            if (Device != null)
                            {
                                UpdateCurrentClient();
                                if (handler != null)
                                {
                                    handler(this, EventArgs.Empty);
                                }
                            }
                        });
            }
        }

        /// <summary>
        /// Delegate version of ClientChanged
        /// </summary>
        private void device_ClientChanged(string e)
        {
            OnClientChanged(e);
        }

        /// <summary>
        /// Get the current measurement settings, like Master Setup
        /// </summary>
        /// <param name="measurementSettings">The measurement settings</param>
        public void GetMeasurementSettings(out IMeasurementSettings measurementSettings)
        {
            // Executes a fresh query on every call, with no caching of the settings themselves.
            IGetMeasurementSettingsCommand command = Command<IGetMeasurementSettingsCommand>.Request(Device);
            Device.Execute(command);
            measurementSettings = command.MeasurementSettings;
            // Every query also refreshes the cached test mode and stimulus channel.
            // ChangeMeasurementSetting and IsStoreForbidden rely on this.
            _lastTestMode = measurementSettings.MeasCond.TestMode;
            _lastStimulusChannel = measurementSettings.MeasCond.GetStimulusChannel();
        }

        /// <summary>
        /// Get the current measurement settings, like Master Setup
        /// </summary>
        /// <returns>Returns the current measurementsettings</returns>
        public IMeasurementSettings GetMeasurementSettings()
        {
            IMeasurementSettings settings;
            // Convenience form that runs the same query, so it has the same cache side effects.
            GetMeasurementSettings(out settings);
            return settings;
        }

        public ICustomCorrector GetCustomCorrector()
        {
            // This triggers a full settings query. A null result yields no corrector.
            IMeasurementSettings measurementSettings = GetMeasurementSettings();
            if (measurementSettings == null)
            {
                return null;
            }
            // The corrector kind depends on the audiometer type reported in the settings, not on
            // DeviceCapabilities. Unlisted types get null.
            switch (measurementSettings.Audiometer)
            {
                case Audiometers.Demo:
                case Audiometers.Simulator:
                case Audiometers.Itera:
                    return new DemoCustomCorrector(new DemoTransducerInfoProvider());
                case Audiometers.I2Beta:
                case Audiometers.Sparc:
                    // For I2Beta and Sparc the real device must be an AlligatorDevice. Otherwise
                    // GetAlligatorDevice throws, and no corrector is returned.
                    return new CustomCorrector(GetAlligatorDevice().SetMsCommand);
                default:
                    return null;
            }
        }

        private AlligatorDevice GetAlligatorDevice()
        {
            // Both failure cases throw rather than return null, and the cast failure message
            // includes the actual runtime type.
            if (RealDevice == null)
            {
                throw new NullReferenceException("RealDevice is null.");
            }
            AlligatorDevice alligatorDevice = RealDevice as AlligatorDevice;
            if (alligatorDevice == null)
            {
                throw new InvalidCastException("RealDevice is not an AlligatorDevice. The type is " +
                                               RealDevice.GetType());
            }
            return alligatorDevice;
        }

        public double GetSpeechRetSpl_dB(Transducers transducer)
        {
            // For any other device type the method returns 0.0 without querying anything.
            if (RealDevice != null && RealDevice is AlligatorDevice)
            {
                AlligatorDevice alligatorDevice = RealDevice as AlligatorDevice;
                // The transducer value is reused directly as a socket id, so the two enums must
                // share numeric values for the lookup to hit the right socket.
                SocketId socketId = (SocketId) transducer;
                // Loads the calibration for that socket into the shared members, which the
                // following line then reads by socket index.
                alligatorDevice.GetSpeechCalibration(socketId);
                // speechNoiseHlOffset is in DeciBel * 10.0 (168.2f => 16.82dbSPL)
                // RetSPL -> dbHL is done here
                return 0.1 * alligatorDevice.AlligatorSharedMembers.speechNoiseHlOffset[(int) socketId];
            }
            return 0.0;
        }

        public MeasurementSettings GetRawMeasurementSettings()
        {
            // The settings must be the concrete MeasurementSettings type, otherwise the cast
            // throws InvalidCastException.
            return (MeasurementSettings) GetMeasurementSettings();
        }

        public IMeasurementSettings PreviewMeasurementSettings()
        {
            // The command is requested but never executed, so the caller gets whatever settings
            // the command object already holds.
            IGetMeasurementSettingsCommand command = Command<IGetMeasurementSettingsCommand>.Request(Device);
            return command.MeasurementSettings;
        }

        public void SetMeasurementSettings(MeasurementSettings measurementSettings)
        {
            // Example: an outer call raises the counter to 1 and passes 0. If setting the settings
            // leads back into this method before it returns, the inner call passes 1. The finally
            // block restores the count even when Execute throws.
            _setMeasurementSettingsEntry++;

            try
            {
                ISetMeasurementSettingsCommand command = Command<ISetMeasurementSettingsCommand>.Request(Device);
                command.SetMeasurementSettings(measurementSettings, _setMeasurementSettingsEntry - 1);
                Device.Execute(command);
            }
            finally
            {
                _setMeasurementSettingsEntry--;
            }
        }

        public void SetSpeechMeasurementType(SpeechTypeMeasurementSettings speechTypeMeasurementSettings)
        {
            // Uses the cached test mode from the last query or settings event. Outside Speech mode
            // the request is silently dropped.
            if (_lastTestMode != AudiometerTestMode.Speech)
            {
                return;
            }
            ISetSpeechMeasurementTypeCommand command = Command<ISetSpeechMeasurementTypeCommand>.Request(Device);
            command.SpeechTypeMeasurementSettings = speechTypeMeasurementSettings;
            Device.Execute(command);
        }

        public void GetSoundStatus(out SoundStatus soundStatus1, out SoundStatus soundStatus2)
        {
            // Device must not be null here. Only its Connected flag is checked.
            if (Device.Connected)
            {
                IGetSoundStatusCommand command = Command<IGetSoundStatusCommand>.Request(Device);
                Device.Execute(command);

                soundStatus1 = command.SoundStatus1;
                soundStatus2 = command.SoundStatus2;

                // A successful live query also refreshes the cache used when the device is offline
                // and by GetCachedSoundStatus.
                _lastSoundStatus1 = soundStatus1;
                _lastSoundStatus2 = soundStatus2;
            }
            else
            {
                // When disconnected, the last values seen are returned. Before any status was seen
                // these are the enum's default values.
                soundStatus1 = _lastSoundStatus1;
                soundStatus2 = _lastSoundStatus2;
            }
        }

        public void GetCachedSoundStatus(out SoundStatus soundStatus1, out SoundStatus soundStatus2)
        {
            // Never touches the device, so this form is usable from any state.
            soundStatus1 = _lastSoundStatus1;
            soundStatus2 = _lastSoundStatus2;
        }

        /// <summary>
        /// Call this function when you want to deactivate the audiometer core.
        /// Example calling this function
        /// 1. when you exit an audiometer
        /// 2. when you turn manual entry on.
        /// </summary>
        public void DeactivateAudiometer()
        {
            if (Device.Connected && Command<IActivateAudiometerCommand>.HasService(Device))
            {
                // Devices that can use temporary free-field calibration first check the portable
                // speech flag. If it is set, non-volatile settings are reloaded before the core
                // goes inactive.
                if (DeviceCapabilities.CanUseTemporaryFreeFieldCalibration)
                {
                    IGetPortableSpeechCalibrationFlag flagCommand = Command<IGetPortableSpeechCalibrationFlag>.Request(Device);
                    if (flagCommand != null)
                    {
                        Device.Execute(flagCommand);
                        if (flagCommand.Flag)
                        {
                            // Reload settings from device
                            ReloadNvSettings();
                        }
                    }
                }
                // Deactivation is sent only when connected and the device offers the activate
                // command. Otherwise the whole method does nothing.
                IActivateAudiometerCommand command = Command<IActivateAudiometerCommand>.Request(Device);
                command.Active = false;
                Device.Execute(command);
            }
        }

        /// <summary>
        /// Call this function when you want to activate the audiometer core.
        /// Example calling this function
        /// 1. when you enter an audiometer
        /// 2. when you turn manual entry off.      
        /// </summary>
        public void ActivateAudiometer()
        {
            // When settings events are enabled, the cached client is reset and ConnectedChanged is
            // raised before activation. During InitDevice, with events disabled, this step is
            // skipped.
            if (MeasurementSettingsChangeEnabled)
            {
                OnConnectedChanged();
            }
            // Activation needs both a connection and the activate command service. Without them
            // only the reset above happens.
            if (Device.Connected && Command<IActivateAudiometerCommand>.HasService(Device))
            {
                IActivateAudiometerCommand command = Command<IActivateAudiometerCommand>.Request(Device);
                command.Active = true;
                Device.Execute(command);
            }
        }

        /// <summary>
        /// Get the stimulus right now.
        /// </summary>
        /// <returns>Returns the latest received value of the stimults on the connected machine</returns>
        public Channel GetStimulusChannel()
        {
            return _lastStimulusChannel;
        }

        /// <summary>
        /// Changing a measurementsetting
        /// </summary>
        /// <param name="change">What to change</param>
        public void ChangeMeasurementSetting(MeasurementSettingsChange change)
        {
            // The settings query runs first because it refreshes the cached stimulus channel. The
            // channel read on the next line is therefore current, not stale.
            IMeasurementSettings measurementSettings = GetMeasurementSettings();
            Channel stimulusChannel = GetStimulusChannel();
            // Channel on and off changes go through this setter straight away instead of through a
            // settings delta.
            ChannelOnSetter setChannelOn = new ChannelOnSetter(Device);
            ChangeMeasurementSetting(change, measurementSettings, stimulusChannel, setChannelOn);
        }

        private void ChangeMeasurementSetting(MeasurementSettingsChange change, IMeasurementSettings measurementSettings, Channel stimulusChannel, ISetChannelOn channelOnSetter)
        {
            // A null delta means the change was either applied directly through the channel setter
            // or ignored. Nothing is then sent to the device.
            MeasurementSettings deltaMeasSettings = GetDeltaMeasurementSettings(change,
                measurementSettings,
                stimulusChannel,
                channelOnSetter);
            if (deltaMeasSettings != null)
            {
                SetMeasurementSettings(deltaMeasSettings);
            }
        }

        internal MeasurementSettings GetDeltaMeasurementSettings(MeasurementSettingsChange change, IMeasurementSettings measurementSettings, Channel stimulusChannel, ISetChannelOn channelOnSetter)
        {
            // The delta starts empty, and each case fills in only the fields it changes. A change
            // value no case handles returns this empty delta, which is still sent.
            MeasurementSettings deltaMeasurementSettings = new MeasurementSettings(false);
            switch (change)
            {
                case MeasurementSettingsChange.LevelUp1:
                    // Channel-1 commands follow the stimulus. With the stimulus on channel 2,
                    // LevelUp1 moves Intensity2 instead of Intensity1.
                    if (stimulusChannel == Channel.Ch2)
                    {
                        // When there is no stimulus in ch 2, this command is ignored
                        if (measurementSettings.TonePoint.Intensity2 == ToneCommon.Masked)
                        {
                            return null;
                        }
                        // Example: Intensity2 300 with EffectiveLevelStepUp 50 gives 350. The sum
                        // is cast to short without any clamping here.
                        deltaMeasurementSettings.TonePoint.Intensity2 = (short)(measurementSettings.TonePoint.Intensity2 + measurementSettings.EffectiveLevelStepUp);
                    }
                    else
                    {
                        // With the stimulus on channel 1 the Masked check is not applied.
                        // Intensity1 is stepped whatever its current value.
                        deltaMeasurementSettings.TonePoint.Intensity1 = (short)(measurementSettings.TonePoint.Intensity1 + measurementSettings.EffectiveLevelStepUp);
                    }
                    break;
                case MeasurementSettingsChange.LevelDown1:
                    if (stimulusChannel == Channel.Ch2)
                    {
                        // When there is no stimulus in ch 2, this command is ignored
                        if (measurementSettings.TonePoint.Intensity2 == ToneCommon.Masked)
                        {
                            return null;
                        }
                        deltaMeasurementSettings.TonePoint.Intensity2 = (short)(measurementSettings.TonePoint.Intensity2 - measurementSettings.EffectiveLevelStepDown);
                    }
                    else
                    {
                        deltaMeasurementSettings.TonePoint.Intensity1 = (short)(measurementSettings.TonePoint.Intensity1 - measurementSettings.EffectiveLevelStepDown);
                    }
                    break;
                // Stimulus on and off is applied immediately through the setter. The null argument
                // leaves the other channel's on state unchanged.
                case MeasurementSettingsChange.StimulusOnCh1:
                    if (stimulusChannel == Channel.Ch1)
                    {
                        channelOnSetter.SetChannelOn(true, null);
                    }
                    else
                    {
                        channelOnSetter.SetChannelOn(null, true);
                    }
                    return null;
                case MeasurementSettingsChange.StimulusOffCh1:
                    if (stimulusChannel == Channel.Ch1)
                    {
                        channelOnSetter.SetChannelOn(false, null);
                    }
                    else
                    {
                        channelOnSetter.SetChannelOn(null, false);
                    }
                    return null;
                // Masked1On sets the reverse flag of whichever channel currently carries the
                // stimulus.
                case MeasurementSettingsChange.Masked1On:
                    if (stimulusChannel == Channel.Ch1)
                    {
                        deltaMeasurementSettings.Channel1Reverse = true;
                    }
                    else
                    {
                        deltaMeasurementSettings.Channel2Reverse = true;
                    }
                    break;
                case MeasurementSettingsChange.Masked1Off:
                    if (stimulusChannel == Channel.Ch1)
                    {
                        deltaMeasurementSettings.Channel1Reverse = false;
                    }
                    else
                    {
                        deltaMeasurementSettings.Channel2Reverse = false;
                    }
                    break;
                case MeasurementSettingsChange.ABLBReverse:
                    // Outside ABLB mode these four commands just switch one channel on or off
                    // through the setter. Inside ABLB they build a delta that also records a
                    // special test state change.
                    if (measurementSettings.MeasCond.TestMode != AudiometerTestMode.Ablb)
                    {
                        channelOnSetter.SetChannelOn(true, null);
                        return null;
                    }
                    // In ABLB mode both channels change together, with the special test state set
                    // to Start between the two assignments.
                    deltaMeasurementSettings.Channel1On = true;
                    deltaMeasurementSettings.SetDeviceSpecialTestStateChanged(MeasurementState.Start);
                    deltaMeasurementSettings.Channel2On = true;
                    break;
                case MeasurementSettingsChange.ABLBInit:
                    if (measurementSettings.MeasCond.TestMode != AudiometerTestMode.Ablb)
                    {
                        channelOnSetter.SetChannelOn(false, null);
                        return null;
                    }
                    deltaMeasurementSettings.Channel1On = false;
                    deltaMeasurementSettings.SetDeviceSpecialTestStateChanged(MeasurementState.Start);
                    deltaMeasurementSettings.Channel2On = false;
                    break;
                case MeasurementSettingsChange.ABLBInverse:
                    if (measurementSettings.MeasCond.TestMode != AudiometerTestMode.Ablb)
                    {
                        channelOnSetter.SetChannelOn(null, true);
                        return null;
                    }
                    deltaMeasurementSettings.Channel2On = true;
                    deltaMeasurementSettings.SetDeviceSpecialTestStateChanged(MeasurementState.Start);
                    deltaMeasurementSettings.Channel1On = true;
                    break;
                case MeasurementSettingsChange.ABLBDone:
                    if (measurementSettings.MeasCond.TestMode != AudiometerTestMode.Ablb)
                    {
                        channelOnSetter.SetChannelOn(null, false);
                        return null;
                    }
                    deltaMeasurementSettings.Channel2On = false;
                    deltaMeasurementSettings.SetDeviceSpecialTestStateChanged(MeasurementState.Start);
                    deltaMeasurementSettings.Channel1On = false;
                    break;
                // Channel-2 commands are the mirror of the channel-1 ones. With the stimulus on
                // channel 2 they move Intensity1, which then carries the non-stimulus signal.
                case MeasurementSettingsChange.LevelUp2:
                    if (stimulusChannel == Channel.Ch2)
                    {
                        deltaMeasurementSettings.TonePoint.Intensity1 = (short)(measurementSettings.TonePoint.Intensity1 + measurementSettings.EffectiveLevelStepUp);
                    }
                    else
                    {
                        // When there is no stimulus in ch 2, this command is ignored
                        if (measurementSettings.TonePoint.Intensity2 == ToneCommon.Masked)
                        {
                            return null;
                        }
                        deltaMeasurementSettings.TonePoint.Intensity2 = (short)(measurementSettings.TonePoint.Intensity2 + measurementSettings.EffectiveLevelStepUp);
                    }
                    break;
                case MeasurementSettingsChange.LevelDown2:
                    if (stimulusChannel == Channel.Ch2)
                    {
                        deltaMeasurementSettings.TonePoint.Intensity1 = (short)(measurementSettings.TonePoint.Intensity1 - measurementSettings.EffectiveLevelStepDown);
                    }
                    else
                    {
                        // When there is no stimulus in ch 2, this command is ignored
                        if (measurementSettings.TonePoint.Intensity2 == ToneCommon.Masked)
                        {
                            return null;
                        }
                        deltaMeasurementSettings.TonePoint.Intensity2 = (short)(measurementSettings.TonePoint.Intensity2 - measurementSettings.EffectiveLevelStepDown);
                    }
                    break;
                // StimulusOnCh2 targets the channel opposite the stimulus: channel 2 when the
                // stimulus is on channel 1, and channel 1 otherwise.
                case MeasurementSettingsChange.StimulusOnCh2:
                    if (stimulusChannel == Channel.Ch1)
                    {
                        channelOnSetter.SetChannelOn(null, true);
                    }
                    else
                    {
                        channelOnSetter.SetChannelOn(true, null);
                    }
                    return null;
                case MeasurementSettingsChange.StimulusOffCh2:
                    if (stimulusChannel == Channel.Ch1)
                    {
                        channelOnSetter.SetChannelOn(null, false);
                    }
                    else
                    {
                        channelOnSetter.SetChannelOn(false, null);
                    }
                    return null;
                // Masked2On clears the reverse flag of the channel that does not carry the
                // stimulus. No other field is set.
                case MeasurementSettingsChange.Masked2On:
                    if (stimulusChannel == Channel.Ch2)
                    {
                        deltaMeasurementSettings.Channel1Reverse = false;
                    }
                    if (stimulusChannel == Channel.Ch1)
                    {
                        deltaMeasurementSettings.Channel2Reverse = false;
                    }
                    break;
                // Linked steps always move Intensity1 only, whatever the stimulus channel.
                case MeasurementSettingsChange.LevelUpLinked:
                    deltaMeasurementSettings.TonePoint.Intensity1 = (short)(measurementSettings.TonePoint.Intensity1 + measurementSettings.EffectiveLevelStepUp);
                    break;
                case MeasurementSettingsChange.LevelDownLinked:
                    deltaMeasurementSettings.TonePoint.Intensity1 = (short)(measurementSettings.TonePoint.Intensity1 - measurementSettings.EffectiveLevelStepDown);
                    break;
                case MeasurementSettingsChange.LevelUpDeltaSound:
                    {
                        int item;
                        int levelStep;
                        // The value and step source depend on the mode. ABLB uses the tone point
                        // with LevelStepABLB, MLD uses the MLD point with LevelStepMLD, and any
                        // other mode uses the tone point with the effective step.
                        if (measurementSettings.MeasCond.TestMode == AudiometerTestMode.Ablb)
                        {
                            item = measurementSettings.TonePoint.Intensity2;
                            levelStep = measurementSettings.LevelStepABLB;
                        }
                        else if (measurementSettings.MeasCond.TestMode == AudiometerTestMode.Mld)
                        {
                            item = measurementSettings.MldPoint.Intensity2;
                            levelStep = measurementSettings.LevelStepMLD;
                        }
                        else
                        {
                            item = measurementSettings.TonePoint.Intensity2;
                            levelStep = measurementSettings.EffectiveLevelStepUp;
                        }

                        // This can not be the case in ABLB or MLD mode
                        if (item == ToneCommon.Masked)
                        {
                            return null;
                        }
                        // The result is always written to TonePoint.Intensity2, even in MLD mode.
                        // Example: an MLD point Intensity2 of 400 with LevelStepMLD 20 gives
                        // TonePoint.Intensity2 420.
                        deltaMeasurementSettings.TonePoint.Intensity2 = (short)(item + levelStep);
                        break;
                    }
                case MeasurementSettingsChange.LevelDownDeltaSound:
                    {
                        // Notice we use the LevelStepABLB or LevelStepMLD when doing ABLB or MLD
                        int item;
                        int levelStep;
                        if (measurementSettings.MeasCond.TestMode == AudiometerTestMode.Ablb)
                        {
                            item = measurementSettings.TonePoint.Intensity2;
                            levelStep = measurementSettings.LevelStepABLB;
                        }
                        else if (measurementSettings.MeasCond.TestMode == AudiometerTestMode.Mld)
                        {
                            item = measurementSettings.MldPoint.Intensity2;
                            levelStep = measurementSettings.LevelStepMLD;
                        }
                        else
                        {
                            item = measurementSettings.TonePoint.Intensity2;
                            levelStep = measurementSettings.EffectiveLevelStepDown;
                        }

                        // This can not be the case in ABLB or MLD mode
                        if (item == ToneCommon.Masked)
                        {
                            return null;
                        }

                        // Example: a tone point Intensity2 of 300 with EffectiveLevelStepDown 50
                        // gives 250.
                        deltaMeasurementSettings.TonePoint.Intensity2 = (short)(item - levelStep);
                        break;
                    }
                // The helpers choose the next or previous modulation size from the current DLI
                // value. Only DLIPoint.ModSize is set in the delta.
                case MeasurementSettingsChange.ModSizeStepUpDLI:
                    deltaMeasurementSettings.DLIPoint.ModSize =
                        MeasurementSettingsHelper.GetNextModSize_dB10(measurementSettings.DLIPoint.ModSize);
                    break;
                case MeasurementSettingsChange.ModeSizeStepDownDLI:
                    deltaMeasurementSettings.DLIPoint.ModSize =
                        MeasurementSettingsHelper.GetPreviousModSize_dB10(measurementSettings.DLIPoint.ModSize);
                    break;
                // The 1 dB steps (432's ChangeLevel: the MLD view's level spinners) act on the channel
                // they name, 10 cB at a time.
                case MeasurementSettingsChange.Increase1dBChannel1Intensity:
                case MeasurementSettingsChange.Decrease1dBChannel1Intensity:
                    // Example: Intensity1 250 gives 260 for the increase and 240 for the decrease.
                    deltaMeasurementSettings.TonePoint.Intensity1 = (short)(measurementSettings.TonePoint.Intensity1 + (change == MeasurementSettingsChange.Increase1dBChannel1Intensity ? 10 : -10));
                    break;
                case MeasurementSettingsChange.Increase1dBChannel2Intensity:
                case MeasurementSettingsChange.Decrease1dBChannel2Intensity:
                    deltaMeasurementSettings.TonePoint.Intensity2 = (short)(measurementSettings.TonePoint.Intensity2 + (change == MeasurementSettingsChange.Increase1dBChannel2Intensity ? 10 : -10));
                    break;

                case MeasurementSettingsChange.ToneFreqStepUp:		//Calibration Tone frequency
                case MeasurementSettingsChange.ToneFreqStepDown:	//Calibration Tone frequency
                case MeasurementSettingsChange.SweepFreqStepUp:
                case MeasurementSettingsChange.SweepFreqStepDown:
                    // During a demo multi-tone sweep the frequency is left unchanged, and an empty
                    // delta is returned.
                    if (measurementSettings.MeasCond.GetStimulusSignal() != TSignalType.DemoMultiToneSweep)
                    {
                        // Both channel frequencies receive the same new value, computed from the
                        // current Freq1.
                        deltaMeasurementSettings.TonePoint.Freq1 = deltaMeasurementSettings.TonePoint.Freq2 = GetNewFrequency(change, measurementSettings);
                    }
                    break;
            }

            return deltaMeasurementSettings;
        }

        public short GetNewFrequency(MeasurementSettingsChange change)
        {
            IMeasurementSettings measurementSettings = GetMeasurementSettings();
            return GetNewFrequency(change, measurementSettings);
        }

        private short GetNewFrequency(MeasurementSettingsChange change, IMeasurementSettings measurementSettings)
        {
            // Tone steps use the current frequency resolution. Sweep steps work on a copy so the
            // caller's settings are not changed.
            switch (change)
            {
                case MeasurementSettingsChange.ToneFreqStepUp:			//Calibration Tone frequency
                    return measurementSettings.GetNextFrequency(measurementSettings.TonePoint.Freq1);
                case MeasurementSettingsChange.ToneFreqStepDown:			//Calibration Tone frequency
                    return measurementSettings.GetPreviousFrequency(measurementSettings.TonePoint.Freq1);
                case MeasurementSettingsChange.SweepFreqStepUp:
                    {
                        // When the resolution is one of the two discrete sweep variants, the copy
                        // is switched to and4pA before stepping. Other resolutions step unchanged.
                        MeasurementSettings measurementSettingsNew = new MeasurementSettings(measurementSettings);
                        if (measurementSettings.FrequencyResolution == FrequencyResolution.DiscreteSweepInand4pA ||
                            measurementSettings.FrequencyResolution == FrequencyResolution.DiscreteSweepIn1and3rdA)
                        {
                            measurementSettingsNew.FrequencyResolution = FrequencyResolution.and4pA;
                        }
                        return measurementSettingsNew.GetNextFrequency(measurementSettings.TonePoint.Freq1);
                    }
                case MeasurementSettingsChange.SweepFreqStepDown:
                    {
                        MeasurementSettings measurementSettingsNew = new MeasurementSettings(measurementSettings);
                        if (measurementSettings.FrequencyResolution == FrequencyResolution.DiscreteSweepInand4pA ||
                            measurementSettings.FrequencyResolution == FrequencyResolution.DiscreteSweepIn1and3rdA)
                        {
                            measurementSettingsNew.FrequencyResolution = FrequencyResolution.and4pA;
                        }
                        return measurementSettingsNew.GetPreviousFrequency(measurementSettings.TonePoint.Freq1);
                    }
            }
            // Every other change value throws. The public overload passes the change through
            // unchecked, so callers must use one of the four frequency steps.
            throw new ArgumentException("I can't handle this MeasurementSettingsChange: " + change);
        }

        public void GetTransducerInfo(out Dictionary<Transducers, TransducerInfo> transducerInfoList)
        {
            IGetTransducerInfoCommand command = Command<IGetTransducerInfoCommand>.Request(Device);
            Device.Execute(command);
            // The dictionary comes straight from the executed command, keyed by transducer.
            transducerInfoList = command.TransducerInfo;
        }

        public void GetToneData(string clientId, out ToneAudiogramSortedList toneAudiograms)
        {
            IGetToneDataCommand command = Command<IGetToneDataCommand>.Request(Device);
            command.ClientId = clientId;
            Device.Execute(command);
            // Curves are added in the order AudCurve, UclCurve, then MclCurve, keyed by their
            // MeasCond.
            toneAudiograms = new ToneAudiogramSortedList();
            foreach (ToneAudiogramData current in command.AudCurve)
            {
                try
                {
                    toneAudiograms.Add(current.MeasCond, current);
                }
                catch (ArgumentException)
                {
                    OdsTrace.Instance.WriteWarning("A curve with the MeasCond " + current.MeasCond +
                                                   " has already been added");
                }
            }
            foreach (ToneAudiogramData current in command.UclCurve)
            {
                try
                {
                    toneAudiograms.Add(current.MeasCond, current);
                }
                catch (ArgumentException)
                {
                    OdsTrace.Instance.WriteWarning("A curve with the MeasCond " + current.MeasCond +
                                                   " has already been added");
                }
            }
            foreach (ToneAudiogramData current in command.MclCurve)
            {
                try
                {
                    toneAudiograms.Add(current.MeasCond, current);
                }
                catch (ArgumentException)
                {
                    OdsTrace.Instance.WriteWarning("A curve with the MeasCond " + current.MeasCond +
                                                   " has already been added");
                }
            }
        }

        /// <summary>
        /// Create a new session without saving current one
        /// </summary>
        public void NewSession()
        {
            // Without the new-client command the call does nothing.
            if (Command<INewClientCommand>.HasService(Device))
            {
                INewClientCommand command = Command<INewClientCommand>.Request(Device);
                Device.Execute(command);
            }
        }

        public void StoreMaskingThreshold(short intensity)
        {
            IMeasurementSettings measSettings;
            GetMeasurementSettings(out measSettings);
            AudiometerTestMode testMode = measSettings.MeasCond.TestMode;
            // Only these four modes accept a threshold. Any other mode throws a plain Exception.
            if (testMode == AudiometerTestMode.Masking
                || testMode == AudiometerTestMode.PureTone
                || testMode == AudiometerTestMode.Hfa
                || testMode == AudiometerTestMode.HfaCalibration)
            {
                // A Masked intensity is accepted but ignored, so nothing is stored or raised.
                if (intensity == ToneCommon.Masked)
                {
                    return;
                }
                // No device command is sent here. The threshold goes to a copy of the settings,
                // and only a MaskingThreshold data change event is raised.
                MeasurementSettings deltaMeasSettings = new MeasurementSettings(measSettings);
                deltaMeasSettings.TonePoint.MaskingThreshold = intensity;
                OnMeasurementDataChanged(DataModifyType.MaskingThreshold, deltaMeasSettings, false);
            }
            else
            {
                throw new Exception("Can not store masking threshold in this test mode");
            }
        }

        public void DeleteMaskingThreshold()
        {
            IMeasurementSettings measSettings;
            GetMeasurementSettings(out measSettings);
            AudiometerTestMode testMode = measSettings.MeasCond.TestMode;
            if (testMode == AudiometerTestMode.Masking
                || testMode == AudiometerTestMode.PureTone
                || testMode == AudiometerTestMode.Hfa
                || testMode == AudiometerTestMode.HfaCalibration)
            {
                // Like storing, deletion only raises the data change event with the current
                // settings and sends nothing to the device.
                OnMeasurementDataChanged(DataModifyType.DeleteMaskingThreshold, measSettings, false);
            }
            else
            {
                throw new Exception("Can not delete masking threshold in this test mode");
            }
        }

        public void StoreData()
        {
            IMeasurementSettings measurementSettings;
            GetMeasurementSettings(out measurementSettings);
            // Stores the live settings as an Add, going through the same mode checks and event as
            // every other store.
            StoreData(measurementSettings, DataModifyType.Add, false);
        }

        public void StoreSpeechData()
        {
            IMeasurementSettings measurementSettings;
            // After the query, the concrete MeasCond gets Index -1 before storing. The cast throws
            // if the settings hold a different IMeasCond type.
            GetMeasurementSettings(out measurementSettings);
            ((MeasCond)measurementSettings.MeasCond).Index = -1;
            StoreData(measurementSettings, DataModifyType.Add, false);
        }

        public void StoreData(TPointStatus storePointStatus)
        {
            IMeasurementSettings measSettings;
            GetMeasurementSettings(out measSettings);
            // The point status goes on a copy of the tone point. The live settings object returned
            // by the query is left as it is.
            MeasurementSettings newMeasSettings = new MeasurementSettings(measSettings)
                                                  {
                                                      TonePoint =
                                                      {
                                                          Status = storePointStatus
                                                      }
                                                  };
            StoreData(newMeasSettings, DataModifyType.Add, false);
        }

        public void StoreData(IMeasCond measCond,
                              ITonePoint tonePoint,
                              ISpeechPoint speechPoint,
                              ISisiPoint sisiPoint,
                              IDLIPoint dliPoint,
                              IMldPoint mldPoint)
        {
            // Each given point is copied and null points stay null. Both channels are marked on
            // and not reversed, so the masking adjustment in OnMeasurementDataChanged leaves the
            // intensities alone.
            MeasurementSettings measurementSettings = new MeasurementSettings(
                new MeasCond(measCond),
                tonePoint != null ? new TonePoint(tonePoint) : null,
                speechPoint != null ? new SpeechPoint(speechPoint) : null,
                sisiPoint != null ? new SisiPoint(sisiPoint) : null,
                dliPoint != null ? new DLIPoint(dliPoint) : null,
                mldPoint != null ? new MldPoint(mldPoint) : null,
                false)
            {
                Channel1On = true,
                Channel1Reverse = false,
                Channel2On = true,
                Channel2Reverse = false,
            };
            StoreData(measurementSettings, DataModifyType.Add, false);
        }

        public void StoreData(IMeasCond measCond, ITonePoint tonePoint = null, ISpeechPoint speechPoint = null)
        {
            IMeasurementSettings measSettings;
            GetMeasurementSettings(out measSettings);
            // Missing points are taken from the live settings. The given MeasCond replaces the
            // device's own in the stored settings.
            if (tonePoint == null)
            {
                tonePoint = measSettings.TonePoint;
            }
            if (speechPoint == null)
            {
                speechPoint = measSettings.SpeechPoint;
            }

            MeasurementSettings deltaMeasSettings = new MeasurementSettings(measSettings,
                measCond,
                tonePoint,
                speechPoint);
            StoreData(deltaMeasSettings, DataModifyType.Add, false);
        }

        public void StoreDataManual(DataModifyType dataModifyType,
                              IMeasCond measCond,
                              ITonePoint tonePoint,
                              ISpeechPoint speechPoint,
                              ISisiPoint sisiPoint,
                              IDLIPoint dliPoint,
                              IMldPoint mldPoint)
        {
            // Same construction as the six-point StoreData, but the caller picks the modify type.
            // The manual flag skips the masking adjustment in OnMeasurementDataChanged.
            MeasurementSettings measurementSettings = new MeasurementSettings(
                new MeasCond(measCond),
                tonePoint != null ? new TonePoint(tonePoint) : null,
                speechPoint != null ? new SpeechPoint(speechPoint) : null,
                sisiPoint != null ? new SisiPoint(sisiPoint) : null,
                dliPoint != null ? new DLIPoint(dliPoint) : null,
                mldPoint != null ? new MldPoint(mldPoint) : null,
                false)
            {
                Channel1On = true,
                Channel1Reverse = false,
                Channel2On = true,
                Channel2Reverse = false
            };
            StoreData(measurementSettings, dataModifyType, true);
        }

        private static void TrackFeaturesWhenStoring(IMeasurementSettings meas)
        {
            // Only Speech stores are tracked. Other modes return without building anything.
            AudiometerTestMode testMode = meas.MeasCond.TestMode;
            if (testMode == AudiometerTestMode.Speech)
            {
                StringBuilder buf = new StringBuilder();
                buf.Append(SpeechMeasurementSettings.Instance.SoundSourceSelection);
                if (meas.UsingWordLists)
                {
                    buf.Append("+Wordlist");
                }
                if (meas.MeasCond.GetStimulusSignal() == TSignalType.Microphone)
                {
                    buf.Append("+Mic");
                }
                buf.Append("+" + SpeechMeasurementSettings.Instance.ScoreCounterMode);
                buf.Append("+" + SpeechMeasurementSettings.Instance.WordListMode);
                buf.Append("+" + SpeechMeasurementSettings.Instance.WordCounterMode);
                // Example of the feature name: the sound source, then "+Wordlist" and "+Mic" only
                // when they apply, then "+" and each of the score counter, word list and word
                // counter modes, all after the "AudSpeechScorePlay." prefix.
                TrackingAnalyst.Instance.TrackFeature("AudSpeechScorePlay." + buf);
            }
        }

        private void StoreData(IMeasurementSettings measurementSettings,
                        DataModifyType dataModifyType,
                        bool manualEntryParam)
        {
            // Tone, Masking, Hfa and HfaCalibration use the tone command and Speech uses the
            // speech command. Bypass and every other mode send nothing but still reach tracking
            // and the event below.
            switch (measurementSettings.MeasCond.TestMode)
            {
                case AudiometerTestMode.Tone:
                case AudiometerTestMode.Masking:
                case AudiometerTestMode.Hfa:
                case AudiometerTestMode.HfaCalibration:
                    // A missing storage capability throws before any command, tracking or event,
                    // so a refused store leaves no trace for listeners.
                    if (!DeviceCapabilities.CanStoreToneData)
                    {
                        throw new DeviceException(ResourceStrings.ModifyNotAllowed);
                    }
                    // If the device lacks the modify command, sending is skipped silently, yet
                    // listeners are still told data was added.
                    if (Command<IModifyToneDataCommand>.HasService(Device))
                    {
                        IModifyToneDataCommand command = Command<IModifyToneDataCommand>.Request(Device);
                        command.MeasurementSettings = measurementSettings;
                        Device.Execute(command);
                    }
                    break;
                case AudiometerTestMode.Speech:
                    if (!DeviceCapabilities.CanStoreSpeechData)
                    {
                        throw new DeviceException(ResourceStrings.ModifyNotAllowed);
                    }
                    if (Command<IModifySpeechDataCommand>.HasService(Device))
                    {
                        IModifySpeechDataCommand command = Command<IModifySpeechDataCommand>.Request(Device);
                        command.MeasurementSettings = measurementSettings;
                        Device.Execute(command);
                    }
                    break;
                case AudiometerTestMode.Bypass:
                    break;
            }

            // Tracking and the event run after the device command. An exception from Execute stops
            // both.
            TrackFeaturesWhenStoring(measurementSettings);

            // The event path copies the settings and may adjust masking, swap channels and remap
            // outputs before listeners see them.
            OnMeasurementDataChanged(dataModifyType, measurementSettings, manualEntryParam);
        }

        public void DeleteData(IMeasurementSettings measurementSettings)
        {
            AudiometerTestMode testMode = measurementSettings.MeasCond.TestMode;
            // Tone modes use the tone command and Speech uses the speech command. Other modes send
            // nothing, but the Delete event is raised in all cases.
            if (testMode == AudiometerTestMode.Masking
                || testMode == AudiometerTestMode.PureTone
                || testMode == AudiometerTestMode.Hfa
                || testMode == AudiometerTestMode.HfaCalibration)
            {
                if (!DeviceCapabilities.CanStoreToneData)
                {
                    throw new DeviceException(ResourceStrings.ModifyNotAllowed);
                }
                if (Command<IModifyToneDataCommand>.HasService(Device))
                {
                    IModifyToneDataCommand command = Command<IModifyToneDataCommand>.Request(Device);
                    command.ModifyType = DataModifyType.Delete;
                    command.MeasurementSettings = measurementSettings;
                    Device.Execute(command);
                }
            }
            else if (testMode == AudiometerTestMode.Speech)
            {
                if (!DeviceCapabilities.CanStoreSpeechData)
                {
                    throw new DeviceException(ResourceStrings.ModifyNotAllowed);
                }
                if (Command<IModifySpeechDataCommand>.HasService(Device))
                {
                    IModifySpeechDataCommand command = Command<IModifySpeechDataCommand>.Request(Device);
                    command.ModifyType = DataModifyType.Delete;
                    command.MeasurementSettings = measurementSettings;
                    Device.Execute(command);
                }
            }
            // The Delete event is raised whatever the mode. A failing capability check has already
            // thrown before this point.
            OnMeasurementDataChanged(DataModifyType.Delete, measurementSettings, false);
        }

        public void DeleteCurve()
        {
            IMeasurementSettings measSettings;
            GetMeasurementSettings(out measSettings);
            DeleteCurve(measSettings);
        }

        public void DeleteCurve(IMeasurementSettings measurementSettings)
        {
            AudiometerTestMode testMode = measurementSettings.MeasCond.TestMode;
            // Same routing as DeleteData, with CurveDelete as the modify type so the whole curve
            // is targeted rather than a point.
            if (testMode == AudiometerTestMode.Masking
                || testMode == AudiometerTestMode.PureTone
                || testMode == AudiometerTestMode.Hfa
                || testMode == AudiometerTestMode.HfaCalibration)
            {
                if (!DeviceCapabilities.CanStoreToneData)
                {
                    throw new DeviceException(ResourceStrings.ModifyNotAllowed);
                }
                if (Command<IModifyToneDataCommand>.HasService(Device))
                {
                    IModifyToneDataCommand command = Command<IModifyToneDataCommand>.Request(Device);
                    command.ModifyType = DataModifyType.CurveDelete;
                    command.MeasurementSettings = measurementSettings;
                    Device.Execute(command);
                }
            }
            else if (testMode == AudiometerTestMode.Speech)
            {
                if (!DeviceCapabilities.CanStoreSpeechData)
                {
                    throw new DeviceException(ResourceStrings.ModifyNotAllowed);
                }
                if (Command<IModifySpeechDataCommand>.HasService(Device))
                {
                    IModifySpeechDataCommand command = Command<IModifySpeechDataCommand>.Request(Device);
                    command.ModifyType = DataModifyType.CurveDelete;
                    command.MeasurementSettings = measurementSettings;
                    Device.Execute(command);
                }
            }
            OnMeasurementDataChanged(DataModifyType.CurveDelete, measurementSettings, false);
        }

        public void SwapCurves(IMeasurementSettings measurementSettings, bool all)
        {
            // With all set, every curve is swapped, otherwise only the curve selected by the
            // settings. The chosen type goes both to the device and to the event.
            DataModifyType dataModifyType = all ? DataModifyType.SwapAllCurves : DataModifyType.SwapCurve;
            AudiometerTestMode testMode = measurementSettings.MeasCond.TestMode;
            if (testMode == AudiometerTestMode.Masking
                || testMode == AudiometerTestMode.PureTone
                || testMode == AudiometerTestMode.Hfa
                || testMode == AudiometerTestMode.HfaCalibration)
            {
                if (!DeviceCapabilities.CanStoreToneData)
                {
                    throw new DeviceException(ResourceStrings.ModifyNotAllowed);
                }
                if (Command<IModifyToneDataCommand>.HasService(Device))
                {
                    IModifyToneDataCommand command = Command<IModifyToneDataCommand>.Request(Device);
                    command.ModifyType = dataModifyType;
                    command.MeasurementSettings = measurementSettings;
                    Device.Execute(command);
                }
            }
            else if (testMode == AudiometerTestMode.Speech)
            {
                if (!DeviceCapabilities.CanStoreSpeechData)
                {
                    throw new DeviceException(ResourceStrings.ModifyNotAllowed);
                }
                if (Command<IModifySpeechDataCommand>.HasService(Device))
                {
                    IModifySpeechDataCommand command = Command<IModifySpeechDataCommand>.Request(Device);
                    command.ModifyType = dataModifyType;
                    command.MeasurementSettings = measurementSettings;
                    Device.Execute(command);
                }
            }
            OnMeasurementDataChanged(dataModifyType, measurementSettings, false);
        }

        /// <summary>
        /// Invoked when the client manually entered measurement data into the
        /// device application
        /// </summary>
        /// <param name="dataModifyType">The action performed</param>
        /// <param name="measurementSettings">the measurement conditions</param>
        private void OnMeasurementDataChanged(DataModifyType dataModifyType,
                                        IMeasurementSettings measurementSettings,
                                        bool manualEntryParam)
        {
            // All points are copied before being changed, so the caller's settings are never
            // modified by the masking, swap or routing steps.
            MeasCond measCond = new MeasCond(measurementSettings.MeasCond);

            TonePoint tonePoint = measurementSettings.TonePoint.IsUndefined
                                  ? new TonePoint()
                                  : new TonePoint(measurementSettings.TonePoint);

            // The speech point is tested with IsDefined, unlike the others which test IsUndefined.
            // Both lead to a fresh empty point when there is no data.
            SpeechPoint speechPoint = measurementSettings.SpeechPoint.IsDefined
                                      ? new SpeechPoint(measurementSettings.SpeechPoint)
                                      : new SpeechPoint();

            SisiPoint sisiPoint = measurementSettings.SisiPoint.IsUndefined
                                  ? new SisiPoint()
                                  : new SisiPoint(measurementSettings.SisiPoint);

            DLIPoint dliPoint = measurementSettings.DLIPoint.IsUndefined
                                ? new DLIPoint()
                                : new DLIPoint(measurementSettings.DLIPoint);

            // The test mode is read from the original settings before any swap, and it later picks
            // which point the event carries.
            AudiometerTestMode testMode = measurementSettings.MeasCond.TestMode;

            MldPoint mldPoint = measurementSettings.MldPoint.IsUndefined
                                ? new MldPoint()
                                : new MldPoint(measurementSettings.MldPoint);

            // The masking adjustment applies only to automatic Add stores outside ABLB. Deletes,
            // swaps, ABLB and manual entries keep their intensities.
            if (dataModifyType == DataModifyType.Add && !measurementSettings.MeasCond.IsABLB && !manualEntryParam)
            {
                // Hack to handle 2 channel masking being on and off, when masking is set to off.
                if (!measurementSettings.IsMaskingOn())
                {
                    // With masking off, the non-stimulus tone intensity is marked Masked. Example:
                    // stimulus on channel 2 sets tone Intensity1 to Masked and keeps Intensity2.
                    Channel stimulusChannel = measCond.GetStimulusChannel();
                    if (stimulusChannel == Channel.Ch2)
                    {
                        tonePoint.Intensity1 = ToneCommon.Masked;
                    }
                    else
                    {
                        tonePoint.Intensity2 = ToneCommon.Masked;
                    }

                    // The speech intensity of the other channel is masked only if that channel is
                    // also switched off, so a second live speech channel is kept.
                    Channel otherChannel = stimulusChannel.GetOtherChannel();
                    if (!measurementSettings.IsChannelOn(otherChannel))
                    {
                        if (otherChannel == Channel.Ch1)
                        {
                            speechPoint.Intensity1 = ToneCommon.Masked;
                        }
                        else
                        {
                            speechPoint.Intensity2 = ToneCommon.Masked;
                        }
                    }
                }
            }

            // Points with the stimulus on channel 2 are swapped so channel 1 carries the stimulus
            // in the event. ABLB keeps its channel order.
            if (measCond.GetStimulusChannel() == Channel.Ch2)
            {
                if (measCond.TestMode != AudiometerTestMode.Ablb)
                {
                    measCond.Swap();
                    tonePoint.Swap();
                    speechPoint.Swap();
                }
            }

            // UseMultiSpeaker must have a value here, or reading Value throws
            // InvalidOperationException.
            if (measCond.UseMultiSpeaker.Value)
            {
                EarStates? saveAs = measCond.MultiSpeakerSaveAs;
                // Warning this switch must be "complete" ie, include all of EarState's options
                switch (saveAs)
                {
                    case EarStates.MS21LeftEar:  // Load MS21 as left (Speaker 1 is right)
                        measCond.SignalOutput1 = TSignalOutput.eRef33;
                        measCond.SignalOutput2 = TSignalOutput.eRef34;
                        break;
                    case EarStates.MS21RightEar: // Load MS21 as Right (Speaker 1 is right)
                        measCond.SignalOutput1 = TSignalOutput.eRef34;
                        measCond.SignalOutput2 = TSignalOutput.eRef33;
                        break;
                    case EarStates.MS21Binaural: // Load MS21 as Binaural (Speakers 1 and 2 are binaural)
                        measCond.SignalOutput1 = TSignalOutput.eRef35;
                        measCond.SignalOutput2 = TSignalOutput.eRef35;
                        break;
                    default:
                        throw new Exception("Invalid SaveAs option");
                }
            }
            else
            {
                // Without multi-speaker the MeasCond's own CorrectAc2ToAc adjustment is applied to
                // the copy before it goes to listeners.
                measCond.CorrectAc2ToAc();
            }

            OnMeasurementDataChanged(measCond, tonePoint, speechPoint, sisiPoint, dliPoint, mldPoint, testMode, dataModifyType);
        }

        private void device_MeasurementDataChanged(object sender, MeasurementDataChangedEventArgs e)
        {
            // Each point from the device event is cloned, so listeners get their own objects. Null
            // points stay null, and each clone must be of the concrete point type or the cast
            // throws.
            OnMeasurementDataChanged((MeasCond)SafeClone(e.MeasCond),
                                     (TonePoint)SafeClone(e.TonePoint),
                                     (SpeechPoint)SafeClone(e.SpeechPoint),
                                     (SisiPoint)SafeClone(e.SisiPoint),
                                     (DLIPoint)SafeClone(e.DLIPoint),
                                     (MldPoint)SafeClone(e.MldPoint),
                                     e.TestId,
                                     e.DataModifyType);
        }

        private object SafeClone<T>(T org) where T : ICloneable
        {
            // Null input is passed through instead of calling Clone on it.
            if (org == null)
            {
                return null;
            }
            return org.Clone();
        }

        /// <summary>
        /// Invoked when the client manually entered measurement data into the
        /// device application
        /// </summary>
        private void OnMeasurementDataChanged(MeasCond measCond,
                                        TonePoint tonePoint,
                                        SpeechPoint speechPoint,
                                        SisiPoint sisiPoint,
                                        DLIPoint dliPoint,
                                        MldPoint mldPoint,
                                        AudiometerTestMode testMode,
                                        DataModifyType dataModifyType)
        {
            MeasurementDataChangedEventArgs e;
            // The trace reads Score, Intensity1 or Freq1 through Value. The speech point must be
            // non-null in Speech mode and the tone point non-null otherwise.
            if (testMode == AudiometerTestMode.Speech)
            {
                OdsTrace.Instance.WriteVerbose("OnMeasurementDataChanged(" +
                                               (speechPoint.Score.Value / 100).ToString(CultureInfo.InvariantCulture) + " %," +
                                               speechPoint.Intensity1.Value.ToString(CultureInfo.InvariantCulture) + ")");
            }
            else
            {
                OdsTrace.Instance.WriteVerbose("OnMeasurementDataChanged(" +
                                               tonePoint.Freq1.Value.ToString(CultureInfo.InvariantCulture) + "," +
                                               tonePoint.Intensity1.Value.ToString(CultureInfo.InvariantCulture) + ")");
            }

            // The event carries one point chosen by test mode: speech, SISI, DLI or MLD for those
            // modes, and the tone point for every other mode.
            if (testMode == AudiometerTestMode.Speech)
            {
                e = new MeasurementDataChangedEventArgs(measCond, speechPoint, testMode, dataModifyType);
            }
            else if (testMode == AudiometerTestMode.Sisi)
            {
                e = new MeasurementDataChangedEventArgs(measCond, sisiPoint, testMode, dataModifyType);
            }
            else if (testMode == AudiometerTestMode.DLI)
            {
                e = new MeasurementDataChangedEventArgs(measCond, dliPoint, testMode, dataModifyType);
            }
            else if (testMode == AudiometerTestMode.Mld)
            {
                e = new MeasurementDataChangedEventArgs(measCond, mldPoint, testMode, dataModifyType);
            }
            else
            {
                e = new MeasurementDataChangedEventArgs(measCond, tonePoint, testMode, dataModifyType);
            }

            // Subscribers are checked before posting to avoid the work, and again in the delegate
            // because they may leave in between.
            if (MeasurementDataChanged != null)
            {
                Synchronizer.GetInstance().Synchronize(
                    delegate
                        {
                            if (MeasurementDataChanged != null)
                            {
                                MeasurementDataChanged(this, e);
                            }
                        });
            }
        }

        /// <summary>
        /// Invoked when the client manually entered measurement data into the
        /// device application
        /// </summary>
        public event EventHandler<MeasurementDataChangedEventArgs> MeasurementDataChanged;

        /// <summary>
        /// Initialize device after its connection has been established
        /// </summary>
        protected override void InitDevice()
        {
            OdsTrace.Instance.WriteVerbose("AudioDevice.InitDevice() says hello");
            // Settings events stay off for the whole of initialization. An early return below
            // leaves them off.
            MeasurementSettingsChangeEnabled = false;

            // In manual mode, we don't want to validate license, nor can we automatically upload a
            // new firmware.
            if (!ManualEntry)
            {
                // In manual entry mode the license check is skipped.
                ValidateLicense();
            }

            // The firmware check may throw, or may leave the connection closed, after an upgrade
            // offer.
            VerifyFirmwareVersion();
            // If the connection is gone, initialization stops here. Base initialization,
            // validation and the client lookup never run.
            if (ConnectionState == ConnectionState.NoConnection)
            {
                return;
            }

            if (DeviceCapabilities.CanUseTemporaryFreeFieldCalibration)
            {
                // A null command means the device does not provide it, and the portable speech
                // state is then left as it was.
                IGetPortableSpeechCalibrationFlag flag = Command<IGetPortableSpeechCalibrationFlag>.Request(Device);
                if (flag != null)
                {
                    Device.Execute(flag);
                    if (flag.Flag)
                    {
                        // A set flag reloads non-volatile settings, which also turns the portable
                        // speech state off. A cleared flag only turns the state off.
                        ReloadNvSettings();
                    }
                    else
                    {
                        PluginConfiguration.Instance.PortableSpeechState = PortableSpeechState.Off;
                    }
                }
            }

            // After base initialization the order is: validation event, client lookup, events back
            // on, then ConnectedChanged, which also clears the cached client object once more.
            base.InitDevice();
            OnDeviceValidated();
            UpdateCurrentClient();
            MeasurementSettingsChangeEnabled = true;
            OnConnectedChanged();
        }

        /// <summary>
        /// Triggers when a client has been loaded/stored and the license has been checked and found valid.
        /// </summary>
        public event EventHandler DeviceValidated;

        private void OnDeviceValidated()
        {
            // Raised synchronously on the calling thread, unlike most events here, which go
            // through the synchronizer.
            EventHandler handler = DeviceValidated;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void ClearClientList()
        {
            // Clears the client list kept on the device. No local cache is touched.
            IClearClientListCommand command = Command<IClearClientListCommand>.Request(Device);
            Device.Execute(command);
        }

        public void AddClient(ClientTested clientTested)
        {
            // Only the ID and the first and last names of the client are sent. The other fields of
            // ClientTested are not used.
            IAddClientCommand command = Command<IAddClientCommand>.Request(Device);
            Client client = clientTested.Client;
            command.ClientId = client.Id;
            command.FirstName = client.FirstName;
            command.LastName = client.LastName;
            Device.Execute(command);
        }

        public ICollection<string> GetTestedClientIds()
        {
            IGetTestedClientsCommand command = Command<IGetTestedClientsCommand>.Request(Device);
            Device.Execute(command);
            // Returns the collection held by the command object, as reported by the device.
            return command.TestedClients;
        }

        public void FlagAsSaved(ICollection<string> clientIds)
        {
            // One command object is reused, with its ClientId changed before each Execute. An
            // exception stops the loop, leaving later clients unflagged.
            IFlagClientAsSavedCommand command = Command<IFlagClientAsSavedCommand>.Request(Device);
            foreach (string clientId in clientIds)
            {
                command.ClientId = clientId;
                Device.Execute(command);
            }
        }

        public void FlagAsSaved(string clientId)
        {
            IFlagClientAsSavedCommand command = Command<IFlagClientAsSavedCommand>.Request(Device);
            command.ClientId = clientId;
            Device.Execute(command);
        }

        public string CurrentClientID
        {
            get
            {
                // Only a null ID triggers a device query. An empty string returned by the device
                // is cached and not asked for again.
                if (_currentClientId == null)
                {
                    UpdateCurrentClient();
                }
                return _currentClientId;
            }
        }

        private void UpdateCurrentClient()
        {
            IGetCurrentClientIdCommand getCurrentClientIdCommand = Command<IGetCurrentClientIdCommand>.Request(Device);
            Device.Execute(getCurrentClientIdCommand);
            // Both caches are rewritten together. The client starts as Client.Empty carrying the
            // new ID, and full details replace it when they can be fetched.
            _currentClientId = getCurrentClientIdCommand.ClientId;
            _client = Client.Empty;
            _client.Id = _currentClientId;
            // Details are fetched only for a non-empty ID on a device that supports the client
            // info command. Otherwise the client keeps only its ID.
            if (!string.IsNullOrEmpty(_currentClientId) && Command<IGetClientInfoCommand>.HasService(Device))
            {
                IGetClientInfoCommand clientInfoCommand = Command<IGetClientInfoCommand>.Request(Device);
                clientInfoCommand.ClientId = _currentClientId;
                Device.Execute(clientInfoCommand);
                _client = clientInfoCommand.ClientInfo;
            }
        }

        private void ValidateLicense()
        {
            try
            {
                // The serial number is converted with Convert.ToInt64, which throws
                // FormatException if it is not numeric. That exception is not caught here.
                _licenseProvider.GetLicense(Convert.ToInt64(DeviceInfo.SerialNumber));
                OdsTrace.Instance.WriteInfo("License for " + DeviceInfo.SerialNumber + " is ok");
            }
            catch (DeviceLicenseException)
            {
                // On a license failure a key is requested from listeners through the event
                // arguments. The key they set decides what happens next.
                RequestLicenseKeyEventArgs requestLicenseKey = new RequestLicenseKeyEventArgs(Convert.ToInt64(DeviceInfo.SerialNumber));
                OnRequestLicenseKey(requestLicenseKey);
                try
                {
                    if (!string.IsNullOrEmpty(requestLicenseKey.LicenseKey))
                    {
                        _licenseProvider.AddLicense(requestLicenseKey.LicenseKey, Convert.ToInt64(DeviceInfo.SerialNumber));
                        OdsTrace.Instance.WriteInfo("User supplied the correct key license for " +
                        DeviceInfo.SerialNumber);
                    }
                    else
                    {
                        // With no key supplied, the original license exception is rethrown. The
                        // inner catch traces it once more and passes it on.
                        throw;
                    }
                }
                catch (DeviceLicenseException)
                {
                    // A key that AddLicense rejects is traced and rethrown, so InitDevice fails.
                    OdsTrace.Instance.WriteInfo("User didn't provide the right key for " + DeviceInfo.SerialNumber);
                    throw;
                }
            }
        }

        /// <summary>
        /// When connecting to the device this method is called to
        /// ensure that the device is up to date.
        /// </summary>
        private void VerifyFirmwareVersion()
        {
            OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name);

            Version deviceVersion, newVersion, minimumVersion;
            GetFirmwareVersion(out deviceVersion, out newVersion, out minimumVersion);

            // An upgrade is offered only when the disk version is newer. The handler may upgrade
            // the device or drop the connection.
            if (newVersion > deviceVersion)
            {
                OnFirmwareUpgradeAvailable(deviceVersion, newVersion, minimumVersion);
                if (ConnectionState != ConnectionState.NoConnection)
                {
                    // Versions are read again after the offer, so the minimum check uses the
                    // device version as it stands after any upgrade.
                    GetFirmwareVersion(out deviceVersion, out newVersion, out minimumVersion);
                }
            }

            // Example: device 2.1, disk 2.3 and minimum 2.0 raises the offer, and if no upgrade
            // happens 2.1 still passes. A device at 1.9 with minimum 2.0 throws unless the
            // connection was dropped.
            if (ConnectionState != ConnectionState.NoConnection && deviceVersion < minimumVersion)
            {
                throw new DeviceException(ResourceStrings.MinimumVersion);
            }
        }

        private void GetFirmwareVersion(out Version deviceVersion, out Version newVersion, out Version minimumVersion)
        {
            OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name);
            // A single device info command supplies all three versions: the device's own, the
            // version on disk and the minimum required.
            IGetDeviceInfoCommand command = Command<IGetDeviceInfoCommand>.Request(Device);
            Device.Execute(command);
            deviceVersion = command.DeviceVersion;
            newVersion = command.DiskVersion;
            minimumVersion = command.MinimumVersion;
        }

        public bool HasService(Type command)
        {
            // Passes straight to Device, which must not be null.
            return Device.HasService(command);
        }

        public bool IsCapableOf(Type command)
        {
            return Device.IsCapableOf(command);
        }

        /// <summary>
        /// Null until the first lookup. Read through CurrentClientID, which loads it on demand.
        /// </summary>
        private string _currentClientId;
        /// <summary>
        /// Compared against Client.Empty to decide whether the Client getter reloads.
        /// OnConnectedChanged resets it to that value.
        /// </summary>
        private Client _client = Client.Empty;

        /// <summary>
        /// Checks to see if the device is connected and a real device, and can it be controlled (the audiometer core will let you)
        /// 
        /// Check for having a connection, that we're not using Manual entry, and that the Audiometer is allowed to let you access it.
        /// All 3 have to be satisfied.
        /// </summary>
        public bool RealConnectedControllable
        {
            get
            {
                // All three conditions must hold. ManualEntry is read through GetManualEntry on
                // every access.
                return Connected && DeviceCapabilities.CanBeControlled && !ManualEntry;
            }
        }

        public void PossiblyStoreSpeechPoint(short intensity, short score)
        {
            IMeasurementSettings measSettings;
            GetMeasurementSettings(out measSettings);
            MeasCond measCond = new MeasCond(measSettings.MeasCond);
            // A speech test whose averaged adaptive level is Masked stores nothing.
            if (measCond.IsSpeech && measSettings.SpeechPoint.AveragedAdaptiveLevel == ToneCommon.Masked)
            {
                return;
            }

            SpeechPoint newSpeechPoint = new SpeechPoint();

            Channel stimulusChannel = measCond.GetStimulusChannel();
            bool maskingOn = measSettings.IsMaskingOn();
            // The other channel's intensity is kept when masking is on or that channel is on.
            // Otherwise it is stored as Masked.
            bool otherOn = maskingOn || measSettings.IsChannelOn(stimulusChannel.GetOtherChannel());

            // Example: stimulus on channel 2 with intensity 500 and the other channel off gives
            // Intensity2 500 and Intensity1 Masked. After the swap below, Intensity1 holds 500.
            if (stimulusChannel == Channel.Ch1)
            {
                newSpeechPoint.Intensity1 = intensity;
                newSpeechPoint.Intensity2 = ToneCommon.Masked;
                if (otherOn)
                {
                    newSpeechPoint.Intensity2 = measSettings.SpeechPoint.Intensity2;
                }
            }
            else
            {
                newSpeechPoint.Intensity2 = intensity;
                newSpeechPoint.Intensity1 = ToneCommon.Masked;
                if (otherOn)
                {
                    newSpeechPoint.Intensity1 = measSettings.SpeechPoint.Intensity1;
                }
                // Both the MeasCond copy and the point are swapped, so the stored result keeps the
                // stimulus on channel 1, as OnMeasurementDataChanged does.
                measCond.Swap();
                newSpeechPoint.Swap();
            }

            newSpeechPoint.Score = score;
            // The word count is set to -1 while the score is the given one.
            newSpeechPoint.Words = -1;

            if (ManualEntry)
            {
                // In manual entry the presentation level and score are first written to the
                // device. After a swap, Intensity1 is the stimulus level in both cases.
                MeasurementSettings newSpeechMeasurementSetting = new MeasurementSettings(false);
                newSpeechMeasurementSetting.SpeechPoint.Intensity1 =
                   newSpeechPoint.Intensity1;
                newSpeechMeasurementSetting.SpeechPoint.Score =
                   newSpeechPoint.Score;
                SetMeasurementSettings(newSpeechMeasurementSetting);
                
                // If masking is on, store only the speech presentation level for 1 channel speech test
                if (maskingOn)
                {
                    // In manual entry with masking on, only the device settings are updated and no
                    // speech point is stored.
                    return;
                }
            }
            // Goes through the six-point StoreData with the live tone point, so both channels are
            // marked on and the stored point keeps its intensities.
            StoreData(measCond, measSettings.TonePoint, newSpeechPoint, null, null, null);
        }

        public void OverrideFreeFieldRouting(FreeFieldOutputSelection outputSelection)
        {
            IOverrideFreefieldRoutingCommand command = Command<IOverrideFreefieldRoutingCommand>.Request(Device);
            if (command != null)
            {
                // Each route is true only for its matching selection. Any other selection value
                // sends both as false.
                command.RouteToLineOut = outputSelection == FreeFieldOutputSelection.LineOut;
                command.RouteToSpeakerOut = outputSelection == FreeFieldOutputSelection.Speaker;
                Device.Execute(command);
            }
        }

        public void OverrideInputRouting(InputRouting inputSelection)
        {
            IOverrideInputRoutingCommand command = Command<IOverrideInputRoutingCommand>.Request(Device);
            if (command != null)
            {
                // Same scheme as the free-field routing. An unmatched selection clears both input
                // routes.
                command.RouteFromLineIn = inputSelection == InputRouting.LineIn;
                command.RouteFromTalkbackMicrophone = inputSelection == InputRouting.TalkbackMicrophone;
                Device.Execute(command);
            }
        }

        public void OverrideFreeFieldCalibration(Channel channel, double speechOffset, double speechWeightedNoiseOffset)
        {
            IOverrideFreefieldCalibrationCommand command = Command<IOverrideFreefieldCalibrationCommand>.Request(Device);
            if (command != null)
            {
                // Frequency is fixed at 0 for this override.
                command.Channel = channel;
                command.Frequency = 0;
                // Offsets above 179.5 are clamped to 179.5. Example: 185.0 is sent as 179.5, while
                // 120.0 is sent unchanged. The narrow-band noise offset is always 179.5.
                command.NbStimOffset = speechOffset > 179.5 ? 179.5 : speechOffset;
                command.Offset = speechWeightedNoiseOffset > 179.5 ? 179.5 : speechWeightedNoiseOffset;
                command.NbnOffset = 179.5;
                Device.Execute(command);
            }
        }

        public void ReadTransducerStatus()
        {
            // Only the speaker and line output sockets are queried here.
            List<Transducers> socketIds = new List<Transducers>
            {
                Transducers.FieldCalibratedSpeakerPhones, Transducers.CalibratedLineOutput
            };
            foreach (Transducers socketId in socketIds)
            {
                IGetSocketTransducerInfoCommand socketTransducerInfoCommand =
                    Command<IGetSocketTransducerInfoCommand>.Request(Device);
                if (socketTransducerInfoCommand != null)
                {
                    // Each transducer is mapped to its matching socket id before Execute. A null
                    // command skips that socket.
                    socketTransducerInfoCommand.SocketId = socketId == Transducers.FieldCalibratedSpeakerPhones
                        ?
                                                               SocketId.eFieldCalibratedSpeakerPhones
                        :
                                                               SocketId.eCalibratedLineOutput;
                    Device.Execute(socketTransducerInfoCommand);
                }
            }
            // After the queries the cached transducer list is cleared, so the next capability read
            // picks up the new state.
            if (_deviceCapabilities != null)
            {
                _deviceCapabilities.ClearTransducerList();
            }
        }

        public void OverrideFreeFieldToneCalibration()
        {
            bool haveModifiedSomething = false;
            Dictionary<Transducers, TransducerInfo> transducerInfo;
            // Transducer info is read from the device before the two sockets are queried.
            GetTransducerInfo(out transducerInfo);
            foreach (Transducers transducer in new[] {Transducers.FieldCalibratedSpeakerPhones, Transducers.CalibratedLineOutput})
            {
                IGetSocketTransducerInfoCommand socketTransducerInfoCommand =
                    Command<IGetSocketTransducerInfoCommand>.Request(Device);
                if (socketTransducerInfoCommand != null)
                {
                    socketTransducerInfoCommand.SocketId = transducer == Transducers.FieldCalibratedSpeakerPhones
                        ?
                                                               SocketId.eFieldCalibratedSpeakerPhones
                        :
                                                               SocketId.eCalibratedLineOutput;
                    Device.Execute(socketTransducerInfoCommand);
                }
                // The flag is set for each listed transducer, even when no command could be
                // requested for it.
                haveModifiedSomething = true;
            }

            // The cached transducer list is cleared when the flag is set and capabilities exist.
            if (haveModifiedSomething && _deviceCapabilities != null)
            {
                _deviceCapabilities.ClearTransducerList();
            }
        }

        public void OverrideFreeFieldHlCalibrationData(Channel channel, double retSplValue)
        {
            IOverrideFreeFieldHlCalibrationDataCommand command = Command<IOverrideFreeFieldHlCalibrationDataCommand>.Request(Device);
            if (command != null)
            {
                // Frequency 0 with the given channel and offset. Unlike
                // OverrideFreeFieldCalibration, the value is passed without clamping.
                command.Frequency = 0;
                command.Channel = channel;
                command.Offset = retSplValue;
                Device.Execute(command);
            }
        }

        public void ReloadNvSettings()
        {
            // The portable speech state is turned off even when the device lacks the reload
            // command.
            PluginConfiguration.Instance.PortableSpeechState = PortableSpeechState.Off;

            IReloadNvSettings command = Command<IReloadNvSettings>.Request(Device);
            if (command != null)
            {
                IMeasurementSettings measurementSettings;
                GetMeasurementSettings(out measurementSettings);
                // If either channel uses the eRef33 or eRef34 output, the outputs are first set to
                // eTDH and eBC, before the non-volatile settings are reloaded.
                if (measurementSettings.MeasCond.SignalOutput1 == TSignalOutput.eRef33
                    || measurementSettings.MeasCond.SignalOutput1 == TSignalOutput.eRef34
                    || measurementSettings.MeasCond.SignalOutput2 == TSignalOutput.eRef33
                    || measurementSettings.MeasCond.SignalOutput2 == TSignalOutput.eRef34)
                {
                    MeasurementSettings newMeasurementSettings =
                        new MeasurementSettings(false)
                        {
                            MeasCond =
                            {
                                SignalOutput1 = TSignalOutput.eTDH,
                                SignalOutput2 = TSignalOutput.eBC
                            }
                        };

                    SetMeasurementSettings(newMeasurementSettings);
                }

                // The reload runs after any output change. ReadTransducerStatus then rereads the
                // two sockets and clears the cached transducer list.
                Device.Execute(command);
                ReadTransducerStatus();
            }
        }

        public void SetLevels(int levelA, int levelB, IMeasurementSettings ms)
        {
            // Nothing is sent when both levels already match the line-in and streaming values. Any
            // single difference sends both A and B.
            if (levelA != ms.InterCom.LineInLevelA
                || levelA != ms.InterCom.StreamingLevelA
                || levelB != ms.InterCom.LineInLevelB
                || levelB != ms.InterCom.StreamingLevelB)
            {
                MeasurementSettings settings = new MeasurementSettings(false);
                // Change the level.
                settings.SetDeviceSourceAChanged(levelA);
                settings.SetDeviceSourceBChanged(levelB);
                SetMeasurementSettings(settings);
            }
        }

        public RetSplStandard? GetRetSplStandard()
        {
            SocketId availableSocketId = SocketId.Undefined;
            bool foundAvailableSocketId = false;
            IGetCalibrationStateCommand getCalibrationStateCommand = Command<IGetCalibrationStateCommand>.Request(Device);
            // Sockets are tried in order, reusing one command object. The first socket with valid
            // calibration is used.
            foreach (SocketId currentSocketId in getCalibrationStateCommand.AvailableSocketIds)
            {
                getCalibrationStateCommand.SocketId = currentSocketId;
                Device.Execute(getCalibrationStateCommand);
                if (getCalibrationStateCommand.CalibrationValid)
                {
                    availableSocketId = currentSocketId;
                    foundAvailableSocketId = true;
                    break;
                }
            }
            if (foundAvailableSocketId)
            {
                IGetTransducerPropertyCommand getTransducerPropertyCommand = Command<IGetTransducerPropertyCommand>.Request(Device);
                getTransducerPropertyCommand.SocketId = availableSocketId;
                Device.Execute(getTransducerPropertyCommand);
                // Ieee389 is reported as Ansi3006. Every other standard is returned as the device
                // states it.
                if (getTransducerPropertyCommand.RetSplStandard == RetSplStandard.Ieee389)
                {
                    return RetSplStandard.Ansi3006;
                }
                return getTransducerPropertyCommand.RetSplStandard;
            }
            // Null means no socket had valid calibration.
            return null;
        }

        public bool GetPortableSpeechCalibrationFlag()
        {
            IGetPortableSpeechCalibrationFlag command = Command<IGetPortableSpeechCalibrationFlag>.Request(Device);
            // A device without this command reports the flag as false.
            if (command != null)
            {
                Device.Execute(command);
                return command.Flag;
            }
            return false;
        }

        public void SetSpeakerMode()
        {
            // The command is sent only when the service exists and a command object is returned.
            // It carries no parameters.
            if (Command<ISetSpeakerModeCommand>.HasService(Device))
            {
                ISetSpeakerModeCommand command = Command<ISetSpeakerModeCommand>.Request(Device);
                if (command != null)
                {
                    Device.Execute(command);
                }
            }
        }

        public void SetPortableSpeechCalibrationFlag(bool flag)
        {
            ISetPortableSpeechCalibrationFlag command = Command<ISetPortableSpeechCalibrationFlag>.Request(Device);
            if (command != null)
            {
                // Without the command, the flag is not set and no error is raised.
                command.Flag = flag;
                Device.Execute(command);
            }
        }

        public bool IsReadyForPortableSpeech()
        {
            if (Command<IIsReadyForPortableSpeechCommand>.HasService(Device))
            {
                IIsReadyForPortableSpeechCommand command = Command<IIsReadyForPortableSpeechCommand>.Request(Device);
                if (command != null)
                {
                    // Readiness is asked for the hearing aid test output type. Devices without the
                    // command report false.
                    command.ExtendedOutputType = ExtendedOutputType.HearingAidTest;
                    Device.Execute(command);
                    return command.Ready;
                }
            }
            return false;
        }
    }
}
