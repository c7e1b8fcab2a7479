/*
 * Simulates an audiometer with no hardware, keeping all state in one SharedMembersDemo that is
 * created at construction and passed to the command objects. Connect publishes those commands as
 * services and wires a sound control on the system's default sound card; Disconnect withdraws the
 * services. Settings changes arrive through the set-settings command, where they may raise a
 * sound-status event and reconfigure playback before being re-raised to this device's listeners.
 * Playback and CD-presence events from the sound control become a merged full settings object plus
 * a delta against the shared settings, raised through the same settings event.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Threading;
    using BriteMex.Data.Audiogram.AudCommon;
    using BriteMex.Diagnostics;
    using BriteMex.Drivers;
    using BriteMex.SoundUtility;
    using BriteMex.Plugin;

    public class DemoDevice : AudDevice<DeviceOptions>
    {
        /// <summary>
        /// Static, so SetOptionsWithCasting changes the options seen by every instance. Init copies
        /// the name and serial number into the shared device data only at construction.
        /// </summary>
        static private DeviceOptions _options = new DeviceOptions("T1 Demo", 0);

        private bool deviceConnected;

        internal SharedMembersDemo sharedMembers;

        private AudSoundControl audSoundControl;

        internal SetMeasurementSettingsCommandDemo setMeasurementSettingsCommand;
        internal AudiometerInitCommand audiometerInitCommand;

        /// <summary>
        /// Last streaming signal type seen by the settings handler. It starts at the enum's default
        /// value, so the first settings event can count as a signal-type change.
        /// </summary>
        private TSignalType currentSignalType;

        public DemoDevice()
        {
            Init();
        }

        /// <summary>
        /// The shared object must exist before CreateCommands runs, because each command keeps the
        /// SharedMembersDemo reference it is given. A shared object made later would not reach
        /// them.
        /// </summary>
        protected void Init()
        {
            this.sharedMembers = new SharedMembersDemo();

            sharedMembers.DspDevice.brandStr = Options.DeviceName;
            sharedMembers.DspDevice.serialNo = Options.SerialNumber;
            sharedMembers.DspDevice.version = new Version("1.0");

            CreateCommands();
        }

        protected virtual void CreateCommands()
        {
            // These two commands are created once and reused on every Connect. The other command
            // services are created anew by each Connect.
            this.audiometerInitCommand = new AudiometerInitCommand(this.sharedMembers);

            this.setMeasurementSettingsCommand = new SetMeasurementSettingsCommandDemo(this.sharedMembers);
            this.setMeasurementSettingsCommand.MeasurementSettingsChanged += new EventHandler<MeasurementSettingsEventArgs>(setMeasurementSettingsCommand_MeasurementSettingsChanged);
        }

        public event EventHandler<SoundStatusEventArgs> SoundStatusChanged;
        public event EventHandler<MeasurementSettingsEventArgs> MeasurementSettingsChanged;
        public event EventHandler<MeasurementDataChangedEventArgs> MeasurementDataChanged;
        public event EventHandler<PatientResponseEventArgs> PatientResponse;
        public event Action<string> ClientChanged;
        public event EventHandler<VuDataEventArgs> VuMeterChanged;

        public override IAudDevice<DeviceOptions> CreateNewInstance()
        {
            return new DemoDevice();
        }

        public override void ConnectAsync()
        {
            // Runs the synchronous Connect on a pool thread after a short delay, then reports
            // completion. ConnectAsyncCancel below has an empty body, so it cannot stop a queued
            // connect.
            ThreadPool.QueueUserWorkItem((object state) =>
                                         {
                                             Thread.Sleep(100);
                                             //Use Synchronous connect
                                             this.Connect();
                                             this.SendConnectCompleted(null, false, null);
                                         });
        }

        public override void ConnectAsyncCancel()
        {
        }

        public override void Connect()
        {
            // Repeated calls return here, so services are not added twice while connected.
            if (this.deviceConnected)
            {
                return;
            }

            this.deviceConnected = true;


            this.Services.AddService(typeof (IAudiometerInitCommand), this.audiometerInitCommand);
            this.Services.AddService(typeof (IGetDeviceInfoCommand), new GetDeviceInfoCommand(this.sharedMembers));
            this.Services.AddService(typeof (IGetCurrentClientIdCommand), new GetCurrentClientIdCommand());

            this.Services.AddService(typeof (IGetMeasurementSettingsCommand), new GetMeasurementSettingsCommand(this.sharedMembers));
            this.Services.AddService(typeof (IGetTransducerInfoCommand), new GetTransducerInfoCommandDemo());
            this.Services.AddService(typeof (ISetMeasurementSettingsCommand), this.setMeasurementSettingsCommand);
            this.Services.AddService(typeof (IGetSoundStatusCommand), new GetSoundStatusCommand(this.sharedMembers));

            // The sound control is made once and kept across Disconnect. A reconnect therefore
            // reuses it without subscribing the handlers a second time.
            if (this.audSoundControl == null)
            {
                string id = DSDevice.GetSystemDefaultSoundCard();
                this.audSoundControl = AudSoundControl.GetNewAudSoundControl(id, "Device", false, "DemoDevice");
                AudSoundControl.Register("Device", audSoundControl);

                this.audSoundControl.CdIsPresentChanged += audSoundControl_CdIsPresentChanged;
                this.audSoundControl.PlayStateChanged += audSoundControl_PlayStateChanged;
                this.audSoundControl.PlayingAutoStopped += audSoundControl_PlayingAutoStopped;
                this.audSoundControl.Presenting += audSoundControl_Presenting;
            }
            // These flags are applied on every connect, including when the control was reused.
            this.audSoundControl.AllowDefaultSoundCard = true;
            this.audSoundControl.ControlMixer = false;
            this.Services.AddService(typeof(IAudSoundControl), this.audSoundControl);


            // Raised only after every service is registered, so listeners reacting to the
            // connected state can resolve them.
            this.SendConnectedChanged(DeviceConnectionState.Connected);
        }

        void audSoundControl_PlayStateChanged(object sender, EventArgs<MeasurementState> e)
        {
            // Play-state changes reported by the control are ignored while it plays to the end of
            // the stream.
            if (!this.audSoundControl.PlayToEndOfStream)
            {
                PlayStateChanged(e.Value);
            }
        }

        void audSoundControl_Presenting(object sender, EventArgs<bool> e)
        {
            PlayStateChanged(e.Value ? MeasurementState.PLAYING : MeasurementState.IDLE);
        }

        void audSoundControl_PlayingAutoStopped(object sender, EventArgs e)
        {
            PlayStateChanged(MeasurementState.IDLE);
        }

        /// <summary>
        /// Builds a partial settings object holding only the new play state and merges it onto the
        /// shared settings to get the full result. The delta is computed against the shared
        /// settings before they are updated, so it reflects the change. Only PlayState is then
        /// written into the shared object in place; the merged object is not stored.
        /// </summary>
        void PlayStateChanged(MeasurementState state)
        {
            MeasurementSettings changed = new MeasurementSettings(false)
            {
                PlayState = state
            };

            MeasurementSettings full = MeasurementSettingsMerger.CreateMergedMeasurementSettings(sharedMembers.MeasurementSettings, changed);
            IDeltaMeasurementSettings delta =
                DeltaHandler.CreateDeltaMeasurementSettings(full, sharedMembers.MeasurementSettings);

            sharedMembers.MeasurementSettings.PlayState = changed.PlayState;
            if (MeasurementSettingsChanged != null)
            {
                MeasurementSettingsChanged(this, new MeasurementSettingsEventArgs(full, delta));
            }

        }

        /// <summary>
        /// Same merge, delta and in-place update steps as PlayStateChanged, applied to the
        /// CD-present flag instead of the play state.
        /// </summary>
        void audSoundControl_CdIsPresentChanged(object sender, EventArgs<bool> e)
        {
            MeasurementSettings changed = new MeasurementSettings(false);
            changed.StreamingCond.CdIsPresented = e.Value;

            MeasurementSettings full = MeasurementSettingsMerger.CreateMergedMeasurementSettings(sharedMembers.MeasurementSettings, changed);
            IDeltaMeasurementSettings delta =
                DeltaHandler.CreateDeltaMeasurementSettings(full, sharedMembers.MeasurementSettings);

            sharedMembers.MeasurementSettings.StreamingCond.CdIsPresented = changed.StreamingCond.CdIsPresented;

            if (MeasurementSettingsChanged != null)
            {
                MeasurementSettingsChanged(this, new MeasurementSettingsEventArgs(full, delta));
            }

        }

        /// <summary>
        /// Detaches from the set command and the sound control before disconnecting, so their
        /// events no longer reach this device while it is torn down.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this.setMeasurementSettingsCommand.MeasurementSettingsChanged -=
                new EventHandler<MeasurementSettingsEventArgs>(setMeasurementSettingsCommand_MeasurementSettingsChanged);
            AudSoundControl.DisposeAllInstances();
            if (this.audSoundControl != null)
            {
                this.audSoundControl.CdIsPresentChanged -= audSoundControl_CdIsPresentChanged;
                this.audSoundControl.PlayStateChanged -= audSoundControl_PlayStateChanged;
                this.audSoundControl.PlayingAutoStopped -= audSoundControl_PlayingAutoStopped;
                this.audSoundControl.Presenting -= audSoundControl_Presenting;
                this.audSoundControl.Dispose();
                this.Services.RemoveService(typeof(IAudSoundControl));
                this.audSoundControl = null;
            }
            if (this.Connected)
            {
                this.Disconnect();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Handles settings accepted by the set command in three steps. First, it raises a
        /// sound-status event when a channel on, reverse or stimulus-lock field appears in the
        /// delta. Second, it reconfigures playback when the file, CD drive, CD track or streaming
        /// signal type changed. Finally, it re-raises the same arguments to this device's
        /// subscribers.
        /// </summary>
        protected virtual void setMeasurementSettingsCommand_MeasurementSettingsChanged(object sender,
                                                                                        MeasurementSettingsEventArgs e)
        {
            IDeltaMeasurementSettings delta = e.Delta;
            // A non-null delta field marks a changed value. Both channel statuses are recomputed
            // from the full settings, because stimulus lock links the two channels.
            if (delta.Channel1On != null ||
                delta.Channel1Reverse != null ||
                delta.Channel2On != null ||
                delta.Channel2Reverse != null ||
                delta.StimLock != null)
            {
                SoundStatus soundStatus1 = GetSoundStatus1(e.Full);
                SoundStatus soundStatus2 = GetSoundStatus2(e.Full);
                this.OnSoundStatusChanged(soundStatus1, soundStatus2, Environment.TickCount);
            }

            TSignalType prevSignalType = currentSignalType;
            currentSignalType = e.Full.MeasCond.ExtractStreamingSignalType();
            if (delta.MeasCond.FileSelection != null || delta.StreamingCond.CdDrive != null ||
                delta.StreamingCond.CdTrackIndex != null || prevSignalType != currentSignalType)
            {
                SoundSource ss;
                {
                    // Channel 1 is checked before channel 2. With SignalType1 = CdTrack2 and
                    // SignalType2 = CdTrack1 the source is Cd_Track2; when neither channel uses a
                    // CD track, one-channel file playback is chosen.
                    if (e.Full.MeasCond.SignalType1 == TSignalType.CdTrack1)
                        ss = SoundSource.Cd_Track1;
                    else if (e.Full.MeasCond.SignalType1 == TSignalType.CdTrack2)
                        ss = SoundSource.Cd_Track2;
                    else if (e.Full.MeasCond.SignalType2 == TSignalType.CdTrack1)
                        ss = SoundSource.Cd_Track1;
                    else if (e.Full.MeasCond.SignalType2 == TSignalType.CdTrack2)
                        ss = SoundSource.Cd_Track2;
                    else
                        ss = SoundSource.File_OneChannel;
                }
                if (this.audSoundControl != null)
                {
                    // A FileNotFoundException from ChangeSetup is swallowed, so the settings event
                    // below is still raised.
                    try
                    {
                        // This is false only when word lists are in use, the file selection
                        // changed and the word list name did not; in every other case it is true.
                        bool useFirstWordListItem = !e.Full.UsingWordLists || e.Delta.MeasCond.FileSelection == null
                                                    || e.Delta.MeasCond.WordListName != null;
                        this.audSoundControl.ChangeSetup(ss, e.Full.MeasCond.FileSelection,
                                                         e.Full.StreamingCond.CdDrive,
                                                         e.Full.StreamingCond.CdTrackIndex, useFirstWordListItem);
                    }
                    catch (System.IO.FileNotFoundException)
                    {
                    }
                }
            }

            // Subscribers get the set command's own event arguments, after sound status and
            // playback have been handled.
            if (this.MeasurementSettingsChanged != null)
            {
                this.MeasurementSettingsChanged(this, e);
            }
        }

        /// <summary>
        /// Channel 1 sounds when it is on itself, or when channel 2 is on with stimulus lock;
        /// Reverse inverts that result. Example: Channel1On false, Channel2On true, StimLock true
        /// and Channel1Reverse false give On, or the free-field waiting status in free-field mode.
        /// With Channel1Reverse true the same inputs give Off.
        /// </summary>
        private static SoundStatus GetSoundStatus1(Aud.IMeasurementSettings measSettings)
        {
            bool on = measSettings.Channel1On || (measSettings.Channel2On && measSettings.StimLock);

            if (measSettings.Channel1Reverse ? !on : on)
            {
                if (measSettings.MeasCond.TestMode != AudiometerTestMode.FreeField)
                    return SoundStatus.On;

                return SoundStatus.OnWaitingForFreeFieldReflexTestResult;
            }

            return SoundStatus.Off;
        }

        /// <summary>
        /// Mirror of GetSoundStatus1 for channel 2 but without the free-field case, so it returns
        /// only On or Off.
        /// </summary>
        private static SoundStatus GetSoundStatus2(Aud.IMeasurementSettings measSettings)
        {
            bool on = measSettings.Channel2On || (measSettings.Channel1On && measSettings.StimLock);

            if (measSettings.Channel2Reverse ? !on : on)
            {
                return SoundStatus.On;
            }

            return SoundStatus.Off;
        }

        protected void OnSoundStatusChanged(SoundStatus soundStatus1, SoundStatus soundStatus2, int timeStamp)
        {
            if (this.SoundStatusChanged != null)
            {
                this.SoundStatusChanged(this, new SoundStatusEventArgs(soundStatus1, soundStatus2, timeStamp));
            }
        }

        /// <summary>
        /// Removes the same eight services Connect adds and reports the disconnected state. The
        /// sound control itself is kept for a later reconnect and is disposed in Dispose.
        /// </summary>
        public override void Disconnect()
        {
            OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name + " says hello");
            if (!this.deviceConnected)
            {
                return;
            }

            this.deviceConnected = false;
            this.Services.RemoveService(typeof(IGetDeviceInfoCommand));
            this.Services.RemoveService(typeof (IAudiometerInitCommand));
            this.Services.RemoveService(typeof (IGetMeasurementSettingsCommand));
            this.Services.RemoveService(typeof (ISetMeasurementSettingsCommand));
            this.Services.RemoveService(typeof (IGetSoundStatusCommand));
            this.Services.RemoveService(typeof (IGetCurrentClientIdCommand));
            this.Services.RemoveService(typeof (IGetTransducerInfoCommand));
            this.Services.RemoveService(typeof (IAudSoundControl));
            this.SendConnectedChanged(DeviceConnectionState.Disconnected);
        }


        public override bool Connected
        {
            get { return this.deviceConnected; }
        }

        /// <summary>
        /// One Device object is reused: each DeviceInfo read overwrites and returns it, so earlier
        /// callers see the later values.
        /// </summary>
        protected readonly Device Info = new Device();
        public override Device DeviceInfo
        {
            get
            {
                // Name comes from the copy made at construction, while SerialNumber is read from
                // the current options. The two can therefore diverge after SetOptionsWithCasting.
                Info.Name = sharedMembers.DspDevice.brandStr;
                Info.SerialNumber = Options.SerialNumber;
                Info.DateOfLastCalibration = new DateTime(1900,1,1);
                return Info;
            }
        }

        /// <summary>
        /// Only AudiometerInitCommand has an effect; any other command is ignored without error.
        /// </summary>
        public override void Execute(IDeviceCommand command)
        {
            if (command is AudiometerInitCommand)
            {
                ((AudiometerInitCommand)command).SetToDefault();
            }
        }

        /// <summary>
        /// The demo exposes no ports: no port is created and the port options array is empty.
        /// </summary>
        public override IAudPort<DeviceOptions> CreateNewPort()
        {
            return null;
        }

        public override Array GetPortOptions()
        {
            return new Array[] {};
        }

        public override bool IsBusy
        {
            get { return false; }
        }

        public override bool IgnoreFwNAK { get; set; }

        public override DeviceOptions Options
        {
            get {
                return _options;
            }
        }

        public override void SetOptionsWithCasting(object options)
        {
            _options = (DeviceOptions)options;
        }


        /// <summary>
        /// Only the set-settings command is declared as a static capability.
        /// </summary>
        protected override void DefineStaticCapabilities(Dictionary<Type, bool> staticCapabilities)
        {
            staticCapabilities.Add(typeof(ISetMeasurementSettingsCommand), true);
        }
    }
}
