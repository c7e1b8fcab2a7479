/*
 * Acts as the central service of the audiometry plug-in. It owns the connected audio device, the
 * current audiogram record and the hardware control panel, and routes between them, the
 * configuration and the notification engine. Device events (measurement data, settings, detection,
 * validation) flow into ModifyData and LoadDeviceData, which write into the audiogram.
 * Configuration changes and control-panel input leave as CommandRequest events. The flags
 * _thisIsOurOwnChange and _forceMaskingScanning are raised around the writes this class starts, so
 * ActionChanged, SetDeviceInfo and FetchAudiogram can tell its own writes from outside ones.
 * InitializeComponent must run once the component is sited, since almost every member relies on
 * Configuration; device, panel and helper objects are created lazily on first use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Linq;

using Microsoft.Win32;
using System.Xml.Serialization;


using NorsaVel;
using NorsaVel.NoahDataTypeCodes;

using IxbeVel.MeasurementMetaData;
using IxbeVel.MeasurementMetaData.Interface;
using IxbeVel.RequiredMeasurements.Interface;
using IxbeVel.RequiredMeasurements.Interface.Aud;

using BriteMex.Data.Audiogram;
using BriteMex.Data.Audiogram.Aud200_12;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Diagnostics;
using BriteMex.Drivers;
using BriteMex.License;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic.RequiredMeasurements;

using BriteMex.Plugin.Aud.Audiotrail.Interface;
using SpeechMeasType = BriteMex.Plugin.Aud.RequiredMeasurements.Interface.SpeechMeasType;
using ValdaVan.Modules.Common.JalvetroStateMachine.Interface;
using System.IO;
using BriteMex.Utility;
using BriteMex.Data.Audiogram.Aud200_2;
using BriteMex.Data.Audiogram.Aud200_5;
using ERAConversionTable = BriteMex.Plugin.Aud.Data.Configuration.ERAConversionTable;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Sealed component reached through Instance, since the constructor is private. Container
    /// lookups in InitializeComponent and CreateACP require it to be sited in a container that
    /// holds "Configuration" and "ACPDevice" components.
    /// </summary>
    public sealed class AudService : System.ComponentModel.Component, IInitialize, ILink, ISpeechDataSource, IAudService, IFlowProvider, IAudiogramProvider
    {
        /// <summary>
        /// Ten minutes in milliseconds (600000 / 1000 / 60 = 10), used as the one-shot due time of
        /// the sound-level-meter disconnect timer.
        /// </summary>
        private const int DisconnectTimeoutTime = 600000;

        /// <summary>
        /// Created in InitializeComponent. It is told of every new audiogram and of PTA details,
        /// refreshes the dashboard, and performs the required-measurements evaluation.
        /// </summary>
        public RequiredMeasurementsEvaluationService RmeService;
        /// <summary>
        /// Set only by ToggleManualEntry. It lets ManualEntryUpdate offer the configuration wizard
        /// only when the user toggled manual entry, and the flag is cleared once used.
        /// </summary>
        private bool _interactiveToggleManualEntry;
        /// <summary>
        /// Lets ConnectToFreeFit(false) do nothing until a connect request has been sent at least
        /// once.
        /// </summary>
        private bool _hasConnectedOnce;
        private System.Threading.Timer _disconnectTimeoutTimer;
        /// <summary>
        /// Last stimulus state seen in a settings change. A step from true to false restarts the
        /// disconnect timer, and a true value stops the timer from disconnecting.
        /// </summary>
        private bool _stimIsOn;
        /// <summary>
        /// Raised while manual entry is being switched. It keeps the ManualEntry writes made inside
        /// ManualEntryUpdate and DisableManualEntry, and the device-detection callbacks, from
        /// starting a second switch.
        /// </summary>
        private bool _blockManualEntryUpdate;
        /// <summary>
        /// True only while _audiometer_DeviceValidated copies the device's options into the plug-in
        /// configuration. This stops the DeviceOptions change handler from pushing that same
        /// configuration back to the device.
        /// </summary>
        private bool _updatingDeviceOptions;
        private Actors _actors;
        private IAudTestModality _activeTestModality;
        /// <summary>
        /// Forces the next ActiveTestModality change, or the next export or print call, to fetch
        /// the audiogram again even when one is loaded; NewSession sets it.
        /// </summary>
        private bool _forceLoad;
        private IACP _acp;
        private MpanlHandler _mpanlHandler;
        private Dosimeter _dosimeter;
        private IAudioDevice _audiometer;
        /// <summary>
        /// Display name and serial number of the configured device. After validation they are
        /// compared with the device's own serial to detect that the serial was synced.
        /// </summary>
        private DeviceOptions _expectedDevice;
        private Config2Device _config2Device;
        private ACPHandler _acpHandler;
        /// <summary>
        /// A control-panel command waiting for a test modality change. HandleParkedACPCommand
        /// applies it to the configuration, then clears it, when ActiveTestModality next changes.
        /// </summary>
        private CPCommandDescriptor _parkedCmd;
        /// <summary>
        /// Set when a new session was requested while a data-storing device was disconnected.
        /// _audiometer_DeviceValidated then starts the session instead of loading device data.
        /// </summary>
        private bool _pendingNewSession;
        /// <summary>
        /// Raised around writes this class makes to the audiogram. ActionChanged, SetDeviceInfo and
        /// FetchAudiogram read it to tell these writes from outside ones.
        /// </summary>
        private bool _thisIsOurOwnChange;
        /// <summary>
        /// Together with _thisIsOurOwnChange, makes ActionChanged still rescan masking warnings for
        /// the class's own writes.
        /// </summary>
        private bool _forceMaskingScanning;
        /// <summary>
        /// Holds the disposing flag passed to Dispose. It is checked before the device-detection
        /// handler queues work on the synchronizer.
        /// </summary>
        private bool _disposing;

        /// <summary>
        /// Write time of the link file at the last successful import. MinValue means nothing was
        /// imported, or the import was refused, so the next FromLinkXml call imports again.
        /// </summary>
        private DateTime _importFileLastModified = DateTime.MinValue;
        /// <summary>
        /// Weak reference, so the client list can be collected when unused; the ClientList getter
        /// builds a new one when the target is gone.
        /// </summary>
        private WeakReference<ClientList> _wrClientList = new WeakReference<ClientList>(null);
        private EarStates _ear = EarStates.None;

        #region Initialization
        /// <summary>
        /// Fetches the "Configuration" component, subscribes to its three option-change events and
        /// to the licensing event, and builds RmeService. Many members use RmeService and
        /// Configuration without null checks, so this must run before them.
        /// </summary>
        public void InitializeComponent()
        {
            if (Container == null) throw new ArgumentException("facadeContainer");
            if (Container.Components == null) throw new ArgumentException("facadeContainer.Components");

            this.Configuration = (IConfiguration)Container.Components["Configuration"];
            this.Configuration.PluginConfiguration.IdentifiedOptionChanged += this.PluginConfiguration_IdentifiedOptionChanged;
            this.Configuration.GeneralMeasurementSettings.IdentifiedOptionChanged += this.GeneralMeasurementSettings_IdentifiedOptionChanged;
            this.Configuration.GeneralViewOptions.IdentifiedOptionChanged += this.GeneralViewOptions_IdentifiedOptionsChanged;
            this.Configuration.RuntimeState.LinkInstalled = IsLinkInstalled();
            FunctionLicense.LicensingChanged += FunctionLicense_LicensingChanged;
            RmeService = new RequiredMeasurementsEvaluationService(this.Configuration);
        }

        /// <summary>
        /// Looks up the component registered under the name EnumUtil.Tm2String gives for tm; the
        /// container's indexer gives null when no component has that name.
        /// </summary>
        public object GetTestModality(TM tm)
        {
            var name = EnumUtil.Tm2String(tm, false);
            return Container.Components[name];
        }

        /// <summary>
        /// A licensing change does not force a rebuild, so licenses are only rebuilt here when the
        /// selected audiometer differs from the last one licensed.
        /// </summary>
        private void FunctionLicense_LicensingChanged(object sender, LicenseChangedEventArgs ea)
        {
            UpdateLicense(false);
        }

        private void GeneralMeasurementSettings_IdentifiedOptionChanged(object sender, EventArgs<AudNotificationID> e)
        {
            // Changes are ignored while a manual-entry switch is in progress or a connection is
            // being made, which stops ManualEntryUpdate from re-entering itself.
            if (this._blockManualEntryUpdate || this.Configuration.RuntimeState.ConnectionState == ConnectionState.Connecting)
                return;

            // Resynchronizes when ManualEntry itself changed, or when any other change finds the
            // device's flag out of step with the setting.
            if (e.Value == AudNotificationID.ManualEntry || this.Audiometer.ManualEntry != this.Configuration.GeneralMeasurementSettings.ManualEntry)
                ManualEntryUpdate();
        }

        private void GeneralViewOptions_IdentifiedOptionsChanged(object sender, EventArgs<GeneralViewOptionsNotificationID> e)
        {
            // Only a PTA method change matters here. It refreshes the options dialog and
            // recomputes the dashboard with the new averaging method.
            if (e.Value == GeneralViewOptionsNotificationID.PTAMethod)
            {
                NotificationEngine.Instance.Execute(new RefreshOptionsDialogNotification());
                RmeService.UpdateDashboard(this.ActiveTestModality, true);
            }
        }

        /// <summary>
        /// Reading Config2Device creates the device configurator on first use, together with its
        /// CommandRequest subscription.
        /// </summary>
        public void RefreshConfigWithMeasurementSettings()
        {
            this.Config2Device.RefreshConfigWithMeasurementSettings();
        }

        public void ToggleManualEntry()
        {
            // Flipping the setting fires GeneralMeasurementSettings_IdentifiedOptionChanged, which
            // calls ManualEntryUpdate; the flag is set first so that it knows the user made the
            // switch.
            this._interactiveToggleManualEntry = true;
            this.Configuration.GeneralMeasurementSettings.ManualEntry = !this.Configuration.GeneralMeasurementSettings.ManualEntry;
        }
        #endregion

        #region Ambient noise measurement
        /// <summary>
        /// Sends the background-noise connect or disconnect request. A disconnect before any
        /// connect is dropped. A connect arms the disconnect timer, so the meter is released ten
        /// minutes after the last connect or the last stimulus end, once no stimulus is on.
        /// </summary>
        public void ConnectToFreeFit(bool connect)
        {
            if (!connect && !this._hasConnectedOnce)
                return;

            var notification = new MeasureBackgroundNoiseByMeansOfRemNotification(connect, 9654);
            NotificationEngine.Instance.Execute(notification);
            if (connect)
            {
                SetSoundLevelmeterDisconnectTimeOut();
                this._hasConnectedOnce = true;
            }
        }

        private void SetSoundLevelmeterDisconnectTimeOut()
        {
            // The timer is created once with no due time and then armed; later calls only re-arm
            // it.
            if (this._disconnectTimeoutTimer == null)
                this._disconnectTimeoutTimer = new System.Threading.Timer(DisconnectTimeoutElapsed);
            RefreshDisconnectTimeout();
        }

        /// <summary>
        /// Called on every device settings change. It restarts the timeout only on the step from
        /// stimulus on to stimulus off, so the ten minutes count from the last stimulus.
        /// </summary>
        private void UpdateAmbientNoiseMeasurementConnectionTimeout(IMeasurementSettings measurementSettings, IDeltaMeasurementSettings deltaMeasurementSettings)
        {
            var stimulusOn = ServiceUtil.PreviewIsStimulusOn(Audiometer);
            var stimulusTurnedOff = this._stimIsOn && !stimulusOn;
            this._stimIsOn = stimulusOn;
            if (stimulusTurnedOff)
                RefreshDisconnectTimeout();
        }

        private void RefreshDisconnectTimeout()
        {
            // Re-arms the one-shot timer (period Infinite) for DisconnectTimeoutTime. Before the
            // first connect the timer does not exist and nothing happens.
            if (this._disconnectTimeoutTimer != null)
                this._disconnectTimeoutTimer.Change(DisconnectTimeoutTime, Timeout.Infinite);
        }

        /// <summary>
        /// Runs on a thread-pool thread. While a stimulus is on it waits another full period;
        /// otherwise it sends the disconnect request.
        /// </summary>
        private void DisconnectTimeoutElapsed(object state)
        {
            if (this._stimIsOn)
            {
                RefreshDisconnectTimeout();
                return;
            }
            ConnectToFreeFit(false);
        }

        public void GetMaximumAmbientNoiseLevelCurveCommand()
        {
            // The current curve is only computed when someone listens to the event.
            if (this.GetMaximumAmbientNoiseLevelCurveEvent != null)
                this.GetMaximumAmbientNoiseLevelCurveEvent(this, new EventArgs<AmbientNoiseLevelCurve>(this.MpanlHandler.GetCurrentMpanl()));
        }

        public void GetNoiseReducingEnclosureIsApplicableStateCommand()
        {
            if (this.GetNoiseReducingEnclosureIsApplicableStateEvent != null)
                this.GetNoiseReducingEnclosureIsApplicableStateEvent(this, new EventArgs<bool>(this.MpanlHandler.NoiseReducingEnclosureIsApplicable));
        }
        #endregion

        #region Commands
        public void Connect()
        {
            Synchronizer.GetInstance().Synchronize(a =>
            {
                // Only the command name is raised; the connect itself is done by whoever handles
                // CommandRequest.
                OnCommandRequest(new EventArgs<string>("ConnectCommand"));
            });
        }

        public void FrequencyChangeOnStore()
        {
            Synchronizer.GetInstance().Synchronize(a =>
            {
                OnCommandRequest(new EventArgs<string>("FrequencyChangeOnStoreCommand"));
            });
        }

        /// <summary>
        /// Masking (channel 2, as the tone screen's store button switches it) is switched off only
        /// when the setting is enabled and the active modality is a tone threshold test (the tone
        /// test, Hughson-Westlake, or free-field audiogram). This throws if no test modality is active.
        /// </summary>
        public void TurnMaskingOffOnStore()
        {
            Synchronizer.GetInstance().Synchronize(a =>
            {
                if (this.Configuration.ToneMeasurementSettings.TurnMaskingOffOnStore
                    && (this._activeTestModality.TestModality == TM.HughsonWestlake || this._activeTestModality.TestModality == TM.FreeFieldAudiogram))
                {
                    // The false argument is the off state for SwitchMasking, in the same form
                    // acp_ConnectedChanged uses with SwitchChannel.
                    OnCommandRequest(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.SwitchMasking, false, VirtualChannel.Channel2)));
                }
            });
        }
        #endregion

        #region Manual entry
        /// <summary>
        /// Brings the device, the license and the screens in line with the ManualEntry setting.
        /// Without configured device options, manual entry is forced on. Otherwise the device
        /// reconnects through ConnectCommand with settings reporting suppressed, the active
        /// modality is rebound, and device data is reloaded if the device was connected before. The
        /// finally block re-enables settings reporting and drops the block flag, including on the
        /// early returns.
        /// </summary>
        private void ManualEntryUpdate()
        {
            try
            {
                this._blockManualEntryUpdate = true;
                var manualEntry = this.Configuration.GeneralMeasurementSettings.ManualEntry;
                // No device is configured, so manual entry cannot be left. The setting is put back
                // to true; the block flag stops this write from re-entering.
                if (!manualEntry && this.Configuration.PluginConfiguration.DeviceOptions == null)
                {
                    this.Configuration.GeneralMeasurementSettings.ManualEntry = true;
                    if (this._interactiveToggleManualEntry)
                    {
                        this._interactiveToggleManualEntry = false;
                        if (ExceptionHandler.ShowWarningDialog(ResourceStrings.LaunchConfigurationWizardWarning, MessageBoxButtons.OKCancel) == DialogResult.OK)
                            RequestConfigurationWizard();

                        // The wizard may have configured a device. The block is dropped before
                        // false is written, so this write re-enters through the option-change
                        // handler and performs the real switch out of manual entry.
                        if (this.Configuration.PluginConfiguration.DeviceOptions != null)
                        {
                            this._blockManualEntryUpdate = false;
                            this.Configuration.GeneralMeasurementSettings.ManualEntry = false;
                        }
                    }
                    return;
                }

                // While disconnected only manual entry can be used, so the setting is forced on
                // before it is copied to the device.
                if (this.Configuration.RuntimeState.ConnectionState == ConnectionState.Disconnected && !manualEntry)
                    this.Configuration.GeneralMeasurementSettings.ManualEntry = true;

                // Settings reporting stays off while the device reconnects. It is turned back on
                // only after the active modality is rebound.
                this.Audiometer.MeasurementSettingsChangeEnabled = false;
                this.Audiometer.ManualEntry = this.Configuration.GeneralMeasurementSettings.ManualEntry;
                UpdateLicense(false);
                // Read before ConnectCommand, which may change it; only a device that was already
                // connected has data worth reloading afterwards.
                var wasConnected = this.Audiometer.Connected;
                OnCommandRequest(new EventArgs<string>("ConnectCommand"));
                // With no active test modality there is nothing to activate; the finally block
                // still restores the flags.
                if (this.ActiveTestModality == null)
                {
                    OdsTrace.Instance.WriteVerbose("AudService.ManualEntryUpdate says: Premature return");
                    return;
                }

                NotificationEngine.Instance.Execute(new RequestControlPanelChangeNotification());
                this.Config2Device.ActivetestModality = this._activeTestModality;
                this.Audiometer.MeasurementSettingsChangeEnabled = true;
                this.Audiometer.ActivateAudiometer();
                if (this.AudiogramChanged != null)
                    this.AudiogramChanged(this, EventArgs.Empty);

                if (wasConnected)
                    LoadDeviceData();
            }
            finally
            {
                this.Audiometer.MeasurementSettingsChangeEnabled = true;
                this._blockManualEntryUpdate = false;
            }
        }

        /// <summary>
        /// Runs the same sequence as ManualEntryUpdate but always moves to device mode; device
        /// detection calls it. Without configured device options it keeps manual entry on instead.
        /// </summary>
        private void DisableManualEntry()
        {
            try
            {
                this._blockManualEntryUpdate = true;
                if (this.Configuration.PluginConfiguration.DeviceOptions == null)
                {
                    this.Configuration.GeneralMeasurementSettings.ManualEntry = true;
                    return;
                }

                this.Audiometer.MeasurementSettingsChangeEnabled = false;
                // The setting and the device flag are both written while the block flag is up, so
                // the option-change handler skips this write.
                this.Configuration.GeneralMeasurementSettings.ManualEntry = false;
                this.Audiometer.ManualEntry = false;
                UpdateLicense(false);
                var wasConnected = this.Audiometer.Connected;
                OnCommandRequest(new EventArgs<string>("ConnectCommand"));
                if (this.ActiveTestModality == null)
                {
                    OdsTrace.Instance.WriteVerbose("AudService.ManualEntryUpdate says: Premature return");
                    return;
                }

                NotificationEngine.Instance.Execute(new RequestControlPanelChangeNotification());
                this.Config2Device.ActivetestModality = this._activeTestModality;
                this.Audiometer.MeasurementSettingsChangeEnabled = true;
                this.Audiometer.ActivateAudiometer();
                if (this.AudiogramChanged != null)
                    this.AudiogramChanged(this, EventArgs.Empty);

                if (wasConnected)
                    LoadDeviceData();
            }
            finally
            {
                this.Audiometer.MeasurementSettingsChangeEnabled = true;
                this._blockManualEntryUpdate = false;
            }
        }
        #endregion

        /// <summary>
        /// Keeps the device object and the expected-device record in step with the plug-in
        /// configuration, and rescans masking warnings when their levels change.
        /// </summary>
        private void PluginConfiguration_IdentifiedOptionChanged(object sender, EventArgs<ConfigNotificationID> e)
        {
            switch (e.Value)
            {
                case ConfigNotificationID.DeviceOptions:
                    this.Configuration.InvalidatePropertyCache();
                    if (this._audiometer != null && this.Configuration.PluginConfiguration.DeviceOptions != null)
                    {
                        if (!this._updatingDeviceOptions)
                        {
                            // The device gets the Clone() of the options rather than the
                            // configuration's own object. This step is skipped while
                            // _audiometer_DeviceValidated is filling the configuration from the
                            // device.
                            this._audiometer.Configuration = this.Configuration.PluginConfiguration.DeviceOptions.Clone();
                            // GeneralMeasurementSettings.Audiometer follows the kind the device
                            // reports after taking the new options.
                            this.Configuration.GeneralMeasurementSettings.Audiometer = this._audiometer.DeviceCapabilities.Audiometer;
                        }
                        this._expectedDevice = new DeviceOptions(this.Configuration.PluginConfiguration.DeviceOptions.DisplayName, this.Configuration.PluginConfiguration.DeviceOptions.SerialNumber);
                    }
                    break;
                case ConfigNotificationID.AllOptions:
                    if (this._audiometer != null && this.Configuration.PluginConfiguration.DeviceOptions != null)
                    {
                        // The device's configuration is cast to DeviceOptions for the comparison;
                        // the property cache is invalidated only when the two differ.
                        if ((DeviceOptions)this._audiometer.Configuration != this.Configuration.PluginConfiguration.DeviceOptions)
                            this.Configuration.InvalidatePropertyCache();
                        this._expectedDevice = new DeviceOptions(this.Configuration.PluginConfiguration.DeviceOptions.DisplayName, this.Configuration.PluginConfiguration.DeviceOptions.SerialNumber);
                    }
                    break;
                // New masking assistant levels are reapplied to every tone audiogram of the loaded
                // record, then the dashboard is refreshed.
                case ConfigNotificationID.MaskingAssistantLevels:
                    if (this._audiogram != null)
                    {
                        ((IMaskingScanner)new UpdateAllMaskingsScanner(this.Configuration.PluginConfiguration.MaskingAssistantLevels)).UpdateMaskingWarnings(this._audiogram.Tone.Audiograms);
                        RmeService.UpdateDashboard(this.ActiveTestModality, false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Asks the kernel, through a notification, for the stored FreeFieldAudiogram actions. It
        /// keeps only those in format 100 or 200, in the order returned; a null or empty list gives
        /// an empty array.
        /// </summary>
        private static IAction[] GetAudiogramActionsFromKernel()
        {
            OdsTrace.Instance.WriteInfo(MethodInfo.GetCurrentMethod().Name);
            var actions = new List<IAction>();
            var notification = new MyGetActionListNotification(DataType.FreeFieldAudiogram);
            NotificationEngine.Instance.Execute(notification);
            if (notification.ActionList != null && notification.ActionList.Length != 0)
            {
                foreach (var action in notification.ActionList)
                {
                    if (IsAud200(action.ActionData) || IsAud100(action.ActionData))
                        actions.Add(action);
                }
            }
            return actions.ToArray();
        }

        /// <summary>
        /// When disconnected, the device info is a blank one (empty name and serial, MinValue
        /// calibration date), so a record can be started before any device is connected.
        /// </summary>
        private AudioMeasurement CreateBlankMeasurement()
        {
            var toneAudiograms = new ToneAudiogramSortedList();
            IDeviceInfo deviceInfo = this.Audiometer.Connected
                ? this.Audiometer.DeviceInfo
                : new DeviceInfo(string.Empty, string.Empty, DateTime.MinValue);
            var speechMeasurements = new SpeechMeasurementAll(deviceInfo);
            return new AudioMeasurement(this.Audiometer.DeviceTypeId, deviceInfo, toneAudiograms, speechMeasurements, null);
        }

        /// <summary>
        /// Builds a record from the connected device; tone data is read only from devices that
        /// store it, and no speech data is read here. The result tells whether the device stores
        /// tone or speech data, which LoadDeviceData uses to decide whether anything is worth
        /// loading. Throws InvalidOperationException when not connected.
        /// </summary>
        private bool ProvideAudiogram(out AudioMeasurement audiogram)
        {
            var hasDeviceData = false;
            OdsTrace.Instance.WriteInfo(MethodInfo.GetCurrentMethod().Name);
            if (!this.Audiometer.Connected)
                throw new InvalidOperationException(ResourceStrings.NotConnected);

            var clientId = this._audiometer.Client.Id;
            ToneAudiogramSortedList toneAudiograms;
            if (this.Audiometer.DeviceCapabilities.CanPersistToneData)
            {
                this._audiometer.GetToneData(clientId, out toneAudiograms);
                hasDeviceData = true;
            }
            else
            {
                toneAudiograms = new ToneAudiogramSortedList();
            }

            // The serial number is formatted with the invariant culture, so the stored string does
            // not depend on the user's locale.
            var deviceInfo = new DeviceInfo(this.Audiometer.Status.Name,
                                            this.Audiometer.DeviceInfo.SerialNumber.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                            this.Audiometer.DeviceInfo.DateOfLastCalibration);
            var speechMeasurements = new SpeechMeasurementAll(deviceInfo);
            if (this.Audiometer.DeviceCapabilities.CanPersistSpeechData)
                hasDeviceData = true;

            audiogram = new AudioMeasurement(this.Audiometer.DeviceTypeId, deviceInfo, toneAudiograms, speechMeasurements, null);
            return hasDeviceData;
        }

        private static bool IsAud200(ActionData data)
        {
            // Format 200 here, and 100 in IsAud100, are the two accepted ActionData formats; both
            // also require the FreeFieldAudiogram data type.
            return data.Format == 200 && data.ActionId.DataType == DataType.FreeFieldAudiogram;
        }

        private static bool IsAud100(ActionData data)
        {
            return data.Format == 100 && data.ActionId.DataType == DataType.FreeFieldAudiogram;
        }

        #region Singleton
        private AudService()
        {
        }

        /// <summary>
        /// Lazy creates the instance on the first read of Instance. With its default thread-safety
        /// mode, only one thread runs the factory.
        /// </summary>
        private static Lazy<AudService> _lazyInstance = new Lazy<AudService>(() =>
        {
            return new AudService();
        });

        public static AudService Instance
        {
            get { return _lazyInstance.Value; }
        }

        /// <summary>
        /// Replaces the lazy holder first, so the returned object is a newly constructed service
        /// and not the one earlier callers hold.
        /// </summary>
        public static AudService CleanInstance
        {
            get
            {
                ClearInstance();
                return Instance;
            }
        }

        /// <summary>
        /// Later Instance reads create a new service, while references already taken keep pointing
        /// to the old one.
        /// </summary>
        public static void ClearInstance()
        {
            _lazyInstance = new Lazy<AudService>(() =>
            {
                return new AudService();
            }); ;
        }

        public bool DisableAcp { get; set; }
        #endregion

        #region IAudService Members
        public IConfiguration Configuration { get; private set; }

        /// <summary>
        /// Returns true at once in manual entry. Otherwise, if the configuration asks for the
        /// wizard, the user is offered it. The result is true only when the configuration no longer
        /// asks for the wizard afterwards.
        /// </summary>
        public bool CheckSetup()
        {
            if (this.Configuration.GeneralMeasurementSettings.ManualEntry) return true;

            if (this.Configuration.PluginConfiguration.LaunchConfigurationWizard && ExceptionHandler.ShowWarningDialog(ResourceStrings.LaunchConfigurationWizardWarning, MessageBoxButtons.OKCancel) == DialogResult.OK)
                RequestConfigurationWizard();

            return !this.Configuration.PluginConfiguration.LaunchConfigurationWizard;
        }

        static void RequestConfigurationWizard()
        {
            NotificationEngine.Instance.Execute(new ReconfigureNotification());
        }

        /// <summary>
        /// While the cached value is Actors.Empty, each read asks the kernel for the current
        /// selection. The setter raises ActorsChanged only for a different value.
        /// </summary>
        public Actors Actors
        {
            get
            {
                if (_actors == Actors.Empty)
                {
                    var response = new GetGlobalValueNotification(GlobalValue.ActorsSelection, null);
                    NotificationEngine.Instance.Execute(response);
                    _actors = (Actors) response.Value;
                }
                return _actors;
            }
            set
            {
                if (_actors == value)
                    return;

                _actors = value;
                this.OnActorsChanged();
            }
        }

        [DebuggerStepThrough]
        internal void OnActorsChanged()
        {
            OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name + " " + this.Actors);

            if (this.ActorsChanged != null)
                this.ActorsChanged(this, EventArgs.Empty);
        }

        public event EventHandler ActorsChanged;

        public event EventHandler<EventArgs<TM>> TestModalityChangeRequest;

        public event EventHandler DeviceChangeRequest;

        public void FireDeviceChangeRequest()
        {
            if (DeviceChangeRequest != null)
                DeviceChangeRequest(this, EventArgs.Empty);
        }

        public EndEditingResult ResponseToDeviceChangeRequest { get; set; }

        public event EventHandler<EventArgs<PlayerButtonID>> PlayerCommandRequest;

        /// <summary>
        /// On a real change the setter runs in a fixed order. Device detection follows whether a
        /// modality is active, and the old modality is announced as leaving (null name). Then the
        /// field and CurrentTM are set, and the audiogram is fetched if none is loaded or a reload
        /// is forced. Helpers learn the new modality, listeners get its type name, and a parked
        /// control-panel command is applied last.
        /// </summary>
        public IAudTestModality ActiveTestModality
        {
            get { return this._activeTestModality; }
            set
            {
                if (this._activeTestModality != value)
                {
                    // The sound card handler is bound to the caller's synchronization context
                    // before any switching is done through it.
                    SoundUtility.SoundcardHandler.SetSynchronizationContext(SynchronizationContext.Current);
                    if (value == null)
                    {
                        ChangeDeviceDetectionState(false);
                        IsDevicesInitialized = false;
                    }
                    else
                    {
                        ChangeDeviceDetectionState(true);
                    }

                    if (value != null)
                    {
                        // For these two device kinds the default sound card is switched to silent
                        // while a modality is active and the device is connected; it is restored
                        // below when the modality is cleared.
                        if (Audiometer.DeviceCapabilities.Audiometer == Audiometers.Aurical || Audiometer.DeviceCapabilities.Audiometer == Audiometers.Dragonfly)
                        {
                            if (Audiometer.Connected)
                            {
                                SoundUtility.SoundcardHandler.SwitchDefaultSoundcardFromAudiometerToSilent();
                            }
                        }
                    }

                    // Raised before the field changes, so listeners still see the old modality and
                    // receive a null name.
                    OnActiveTestModalityChanged(null);
                    this._activeTestModality = value;
                    
                    this.Configuration.RuntimeState.CurrentTM = this._activeTestModality != null ?this._activeTestModality.TestModality : TM.Unknown;

                    if (this._activeTestModality != null && (this._audiogram == null || _forceLoad))
                    {
                        // ShowANL follows the MPANL feature license, and a null answer counts as
                        // not licensed.
                        this.Configuration.PluginConfiguration.SpecialTestTabs.ShowANL = this.FeatureLicenseCntrl.IsFeatureEnabled(ControledFeatures.MPANLTestSupport) ?? false;
                        this._forceLoad = false;
                        FetchAudiogram();
                    }

                    if (_acpHandler != null)
                        _acpHandler.ActiveTM = _activeTestModality != null ? _activeTestModality.TestModality : TM.Unknown;

                    this.Config2Device.ActivetestModality = this._activeTestModality;
                    // "NotAud" is sent when no modality is active; otherwise the name is the
                    // runtime type name of the modality.
                    var newTM = this._activeTestModality == null ? "NotAud" : this._activeTestModality.GetType().Name;
                    OnActiveTestModalityChanged(newTM);

                    if (_mpanlHandler != null)
                        _mpanlHandler.ActiveTM = GetTM(this._activeTestModality);

                    // Runs after the new modality is in place, so a command parked by
                    // _acpHandler_CommandRequest is applied under the modality it asked for.
                    HandleParkedACPCommand();

                    if (value == null && Audiometer.Connected)
                    {
                        if (Audiometer.DeviceCapabilities.Audiometer == Audiometers.Aurical || Audiometer.DeviceCapabilities.Audiometer == Audiometers.Dragonfly)
                        {
                            // Waits 250 ms on the setter's thread, then sets speaker mode and
                            // restores the default sound card; the caller is blocked for that
                            // time.
                            OdsTrace.Instance.WriteInfo("Sleeping 250 ms before ISM 0");
                            Thread.Sleep(250);

                            Audiometer.SetSpeakerMode();
                            SoundUtility.SoundcardHandler.RestoreDefaultSoundcardFromSilent();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The ActiveTestModality setter resets this to false whenever the modality is cleared.
        /// </summary>
        public bool IsDevicesInitialized { get; set; }

        private TM GetTM(IAudTestModality testmodality)
        {
            if (this._activeTestModality == null)
            {
                return TM.Unknown;
            }
            return this._activeTestModality.TestModality;
        }

        #region ActiveTestModality
        /// <summary>
        /// Reloads the record from the kernel, taking the first accepted action or a blank record
        /// when there is none. A loaded record gets masking warnings and a trail update. In silent
        /// tray mode, a non-editable record from a device that stores nothing is closed and
        /// replaced by an editable copy or a blank record; otherwise a non-editable record while
        /// connected disconnects the device.
        /// </summary>
        private void FetchAudiogram()
        {
            AllActions = GetAudiogramActionsFromKernel();
            // AllActions is set first, which raises AllActionsChanged, and index 0 becomes the
            // current record. A failed conversion shows a dialog and yields null, which the null
            // checks below handle.
            this.Audiogram = AllActions.Length > 0 ? AudioMeasurementFromAction(AllActions[0]) : CreateBlankMeasurement();
            if (Audiogram != null && Audiogram.Tone != null && Audiogram.Tone.Audiograms != null)
            {
                ((IMaskingScanner)new UpdateAllMaskingsScanner(Configuration.PluginConfiguration.MaskingAssistantLevels)).UpdateMaskingWarnings(Audiogram.Tone.Audiograms);
                Audiogram.Trail = this.TrailMarkHandler.UpdateTrail(ActionChangeReason.Load, Audiogram.Trail);
            }

            if (this.Audiogram != null)
            {
                GetGlobalValueNotification notify = new GetGlobalValueNotification(GlobalValue.RunningMode, null);
                NotificationEngine.Instance.Execute(notify);
                IRunningMode runningMode = (IRunningMode)notify.Value;

                var trayMode = runningMode.CurrentTrayMode && runningMode.TrayModeType == TrayModeType.SilentMode;
                bool persistsData = Audiometer.DeviceCapabilities.CanPersistToneData || Audiometer.DeviceCapabilities.CanPersistSpeechData;
                if (trayMode)
                {
                    if (!persistsData && !this.Audiogram.Editable)
                    {
                        this.Audiogram.EndEditing(true);
                        if (!this.Audiogram.IsEmpty)
                        {
                            // A record with data is carried over into a new writable record dated
                            // now; an empty one is replaced by a blank record.
                            this.createNewAudiogramActionBasedOnExisting();
                        }
                        else
                        {
                            this.createBlankAudiogram();
                        }
                    }
                }
                else
                {
                    if ((this.Audiometer.Connected && !this.Audiogram.Editable))
                    {
                        OdsTrace.Instance.WriteInfo("FetchAudiogram says: Disconnecting");
                        LazyDisconnect();
                    }
                }
            }
            // A record change that this class did not start, while a device that stores tone data
            // is connected, also disconnects the device; the disconnect is deferred through
            // LazyDisconnect.
            if (this.Audiogram != null && !_thisIsOurOwnChange && this.Audiometer.Connected && Audiometer.DeviceCapabilities.CanPersistToneData)
            {
                OdsTrace.Instance.WriteInfo("Disconnected because the Audiogram has been changed while connected to an Audiometer persisting a tone audiogram");
                LazyDisconnect();
            }
        }

        /// <summary>
        /// Raises three events in order: the modality change with the given name, the
        /// sound-level-meter dialog close request (true when no modality is active), and the
        /// current ambient-noise curve once the MPANL handler exists.
        /// </summary>
        internal void OnActiveTestModalityChanged(string newTM)
        {
            if (this._activeTestModality != null)
                OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name + " " + this._activeTestModality.GetType());

            if (this.ActiveTestModalityChanged != null)
                this.ActiveTestModalityChanged(this, new EventArgs<string>(newTM));

            if (this.ForceCloseSoundLevelMeterDialogEvent != null)
                this.ForceCloseSoundLevelMeterDialogEvent(this, new EventArgs<bool>(this.ActiveTestModality == null));

            if (_mpanlHandler != null && this.GetMaximumAmbientNoiseLevelCurveEvent != null)
                this.GetMaximumAmbientNoiseLevelCurveEvent(this, new EventArgs<AmbientNoiseLevelCurve>(_mpanlHandler.GetCurrentMpanl()));
        }

        /// <summary>
        /// Fires whenever the <see cref="ActiveTestModality"/> property changes.
        /// </summary>
        public event EventHandler<EventArgs<string>> ActiveTestModalityChanged;
        public event EventHandler<EventArgs<bool>> ForceCloseSoundLevelMeterDialogEvent;

        public event EventHandler<EventArgs<AmbientNoiseLevelCurve>> GetMaximumAmbientNoiseLevelCurveEvent;
        public event EventHandler<EventArgs<bool>> GetNoiseReducingEnclosureIsApplicableStateEvent;

        #endregion ActiveTestModality
        /// <summary>
        /// Lets a client feed panel key events straight to the handler, bypassing the silent
        /// tray-mode check in acp_KeyEvent. The ACPHandler getter creates the handler and the panel
        /// on first use.
        /// </summary>
        public void InjectAcpKeyEvent(AcpKeyEventArgs e)
        {
            ACPHandler.HandleKeyEvent(e);
        }

        public void InjectAcpEncoderEvent(AcpEncoderEventArgs e)
        {
            ACPHandler.HandleEncoderEvent(e);
        }

        public event EventHandler<AcpEncoderEventArgs> AcpEncoderEventToClient;

        public event EventHandler<AcpKeyEventArgs> AcpKeyEventToClient;

        #region Convert
        /// <summary>
        /// Makes an <see cref="AudioMeasurement"/> from an <see cref="IAction"/>, specifically the <see cref="IPluginMeasurementData"/> stored in it.
        /// </summary>
        /// <param name="noahAction"></param>
        /// <param name="suppressExceptionDialogAndRethrow"></param>
        /// <returns></returns>
        /// <exception cref="InvalidDataFormatException">The supplied <see cref="IAction"/>'s <see cref="IPluginMeasurementData"/> was not of a supported format.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="noahAction"/> was <see langword="null"/>.</exception>
        private static AudioMeasurement AudioMeasurementFromAction(IAction noahAction,
                                                                   bool suppressExceptionDialogAndRethrow = false)
        {
            try
            {
                var audiogram = AudioMeasurement.FromIPluginMeasurementData(noahAction.MeasurementData);
                // ActionDate is taken from the time in the action's identifier, not from the
                // measurement data.
                audiogram.ActionDate = noahAction.ActionData.ActionId.DateTime;
                return audiogram;
            }
            catch (Exception ex)
            {
                // By default the error is shown and null is returned; GetActionsForPrinting asks
                // for a rethrow so it can log and skip the action.
                if (!suppressExceptionDialogAndRethrow)
                    ExceptionHandler.ShowWarningDialog(ex.Message, MessageBoxButtons.OK);
                else
                    throw ex;
            }
            return null;
        }
        #endregion Convert

        #region ILink Members

        private static void MoveTo(System.Xml.XmlReader reader, string elementName)
        {
            // Reads forward until the next element with the given name and leaves the reader on
            // it. It never rewinds, so callers must ask for elements in document order; reaching
            // the end throws.
            while (reader.Read())
            {
                if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.Name == elementName)
                {
                    return;
                }
            }
            throw new Exception(elementName + " element not found");
        }

        /// <summary>
        /// Reads a link export file in three forward steps: the TAudioSession element, then
        /// ToneNoMaskTHRAudiogram, then Private. It combines them and converts the result to the
        /// 200_2 session. Any failure shows a dialog naming the path and returns null, and the
        /// reader is closed in every case.
        /// </summary>
        private BriteMex.Data.Audiogram.Aud200_2.TAudioSession LinkXmlToTAudioSession(string xmlPath)
        {
            var from100 = new BriteMex.Data.Audiogram.Aud100.TAudioSession();

            System.Xml.XmlTextReader reader = null;
            BriteMex.Data.Audiogram.Aud200_2.TAudioSession importedData = null;
            try
            {
                reader = new System.Xml.XmlTextReader(xmlPath);
                // With no resolver, external entities and DTDs referenced by the file are not
                // fetched.
                reader.XmlResolver = null;
                MoveTo(reader, "TAudioSession");
                var tAudioSessionSerializer = new BriteMex.Data.Audiogram.Aurical_Aud100_8.TAudioSessionSerializer();
                from100 = tAudioSessionSerializer.Deserialize(reader) as BriteMex.Data.Audiogram.Aud100.TAudioSession;
                // A session element that does not deserialize to the expected type ends the import
                // with null, without a dialog.
                if (from100 == null)
                    return null;

                MoveTo(reader, "ToneNoMaskTHRAudiogram");
                var noMaskTHRSerializer = new BriteMex.Data.Audiogram.Aurical_Aud100_8.ToneNoMaskTHRAudiogramSerializer();
                var noMask = noMaskTHRSerializer.Deserialize(reader) as BriteMex.Data.Audiogram.Aurical_Aud100_8.ToneNoMaskTHRAudiogram;

                var importedData100_8 = new BriteMex.Data.Audiogram.Aurical_Aud100_8.TAudioSession(from100, noMask);

                MoveTo(reader, "Private");
                var privateSerializer = new BriteMex.Data.Audiogram.Aurical_Aud100_8.PrivateSerializer();
                var importedPrivateData = (BriteMex.Data.Audiogram.Aurical_Aud100_8.TAudioSession_Private)(privateSerializer.Deserialize(reader) as BriteMex.Data.Audiogram.Aurical_Aud100_8.Private);

                importedData = BriteMex.Data.Audiogram.Aurical_Aud100_8.TAudioSession.ToFormat200_2(importedData100_8, importedPrivateData);

                // Recorded only after every step succeeded, so a failed import is retried on the
                // next call.
                _importFileLastModified = System.IO.File.GetLastWriteTime(xmlPath);
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowWarningDialog(ResourceStrings.FileLoadError + "\r\n" + ex.Message + "\r\n" + xmlPath, MessageBoxButtons.OK);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }

            return importedData;

        }

        public string GetImportAudiometryDataFileName()
        {
            // Reads the import file path from the local-machine registry. A missing key or value
            // gives an empty string, which IsLinkInstalled reads as not installed.
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey("Software\\GN Jaltatec\\1023Link", false);
            if (regKey == null || regKey.GetValue("AbsPath") == null) return string.Empty;
            return regKey.GetValue("AbsPath") as string;
        }

        public string GetImportAudiometryDataModuleName()
        {
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey("Software\\GN Jaltatec\\1023Link", false);
            if (regKey == null || regKey.GetValue("Module") == null) return string.Empty;
            return regKey.GetValue("Module") as string;
        }

        public string GetImportAudiometryDataLinkVersion()
        {
            // The same lookup for the link version, but here the key is disposed through using.
            using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey("Software\\GN Jaltatec\\1023Link", false))
                return regKey == null || regKey.GetValue("LinkVersion") == null ? string.Empty : regKey.GetValue("LinkVersion") as string;
        }

        internal void FromLinkXml(string xmlPath)
        {
            // Imports only when the link file is newer than the last import; a missing file gives
            // MinValue and so never imports.
            if (GetImportFileTimeStamp() <= _importFileLastModified)
                return;

            BriteMex.Data.Audiogram.Aud200_2.TAudioSession importedData = LinkXmlToTAudioSession(xmlPath);
            if (importedData == null)
                return;

            // The imported session is wrapped in new action metadata dated now: FreeFieldAudiogram
            // type, format audf200, the audio plug-in module id and the Audiometers.Itera device
            // type.
            AudioMeasurement importedAudiogram = AudioMeasurement.FromTAudioSession(new IxbeVel.MeasurementMetaData.Interface.ActionData()
                {
                    ActionId = new IxbeVel.MeasurementMetaData.Interface.ActionId((DataType)((short)DataType.FreeFieldAudiogram), System.DateTime.Now),
                    Description = ResourceStrings.NoahActionDescriptionForLink,
                    DeviceType = (short)Audiometers.Itera,
                    Format = (short)EAudioSession.audf200,
                    LastModifiedDate = System.DateTime.Now,
                    ModuleId = (int)CommonNoahModuleId.AudioPlugIn
                }, BriteMex.Data.Audiogram.Aud200_12.TAudioSession.FromFormat200_X(importedData));

            // Only a record with data is offered, and only when the kernel accepts ending the
            // current FreeFieldAudiogram edit.
            if (importedAudiogram != null && !importedAudiogram.IsEmpty)
            {
                var notification = new EndEditingNotification(new[] { DataType.FreeFieldAudiogram });
                NotificationEngine.Instance.Execute(notification);
                if (notification.Accepted)
                {
                    // The link's stored data is cleared before the new record is opened, and only
                    // when the setting asks for it.
                    if (IsLinkInstalled() && Configuration.GeneralMeasurementSettings.ClearImportedLinkData)
                        ClearExternalAudiogramData();
                    _thisIsOurOwnChange = true;
                    try
                    {
                        OdsTrace.Instance.WriteInfo("Audiogram contains data, let's OpenForWrite");
                        importedAudiogram.OpenForWrite(false);
                    }
                    finally
                    {
                        _thisIsOurOwnChange = false;
                    }
                }
                else
                {
                    // Resetting the timestamp makes the same file import again on the next call,
                    // since ending the current edit was refused.
                    _importFileLastModified = DateTime.MinValue;
                }
            }
        }

        #endregion

        #endregion IAudService Members
        #region Audiogram
        public static IAudioMeasurement FromNoahAction(NoahAction action)
        {
            return AudioMeasurement.FromNoah(action);
        }

        private AudioMeasurement _audiogram;

        /// <summary>
        /// Only a different reference counts as a change. RmeService learns of the new record
        /// before AudiogramChanged is raised through OnAudiogramChanged.
        /// </summary>
        public AudioMeasurement Audiogram
        {
            [DebuggerStepThrough]
            get { return this._audiogram; }
            set
            {
                if (this._audiogram != value)
                {
                    this._audiogram = value;
                    OdsTrace.Instance.WriteInfo(this._audiogram != null ? "set_Audiogram" : "set_Audiogram(null)");
                    RmeService.SetAudiogram(this._audiogram);
                    OnAudiogramChanged();
                }
            }
        }

        public IList<IToneAudiogram> ToneAudiograms
        {
            get
            {
                // Read from Audiogram with no null check, so this and SpeechMeasurements throw
                // until a record is loaded.
                return Audiogram.Tone.Audiograms;
            }
        }
        public IList<SpeechMeasurement> SpeechMeasurements
        {
            get
            {
                return Audiogram.Speech.SpeechMeasurements;
            }
        }

        public bool Editable
        {
            get { return Audiogram.Editable; }
        }

        private IAction[] _allActions;

        public IAction[] AllActions
        {
            get { return _allActions; }
            // Each assignment raises AllActionsChanged, even when the same array is set again.
            set
            {
                _allActions = value;
                this.OnAllActionsChanged();
            }
        }

        /// <summary>
        /// Turns each format-200 action the kernel reports as changed into the current record; with
        /// several, the last one stays. Masking warnings are rescanned for outside changes, or when
        /// a rescan is forced. Every action also gets its trail updated.
        /// </summary>
        public void ActionChanged(IAction[] actions, ActionChangeReason changeReason)
        {

            // The null check covers only the array; each element's ActionData is read without one.
            if (actions == null)
                throw new ArgumentNullException("action");

            foreach (var action in actions)
            {
                if (IsAud200(action.ActionData))
                {
                    var audioMeasurement = AudioMeasurement.FromIPluginMeasurementData(action.MeasurementData);
                    // We don't want to bounce messages for masking warning updates if changes made by us, unless this is forced
                    if (!this._thisIsOurOwnChange || this._forceMaskingScanning)
                    {
                        ((IMaskingScanner)new UpdateAllMaskingsScanner(this.Configuration.PluginConfiguration.MaskingAssistantLevels)).
                            UpdateMaskingWarnings(audioMeasurement.Tone.Audiograms);
                    }
                        audioMeasurement.Trail = this.TrailMarkHandler.UpdateTrail(changeReason, audioMeasurement.Trail);
                    Audiogram = audioMeasurement;
                    RmeService.UpdateDashboard(this.ActiveTestModality, false);
                }
            }
        }

        /// <summary>
        /// Marks the record read-only when the kernel ends editing of FreeFieldAudiogram data;
        /// other data types are ignored.
        /// </summary>
        public void EditingEnded(DataType[] dataTypes)
        {
            foreach (var dataType in dataTypes)
                if (dataType == DataType.FreeFieldAudiogram && _audiogram != null)
                    _audiogram.CanWrite = false;
        }

        /// <summary>
        /// Marks a reload for the next fetch, starts a blank record and asks the device to clear as
        /// well, resets runtime state and the talk-forward level, and clears the link's data when
        /// the link is installed. A device error is shown in a dialog and does not stop the
        /// remaining steps.
        /// </summary>
        public void NewSession()
        {
            _forceLoad = true;
            CreateNewAudiogramAction(false, true);
            this.Configuration.RuntimeState.onNewSession();
            this.Configuration.PluginConfiguration.ResetTalkForwardLevel();

            if (this.Audiometer.Connected)
            {
                try
                {
                    this._audiometer.NewSession();
                }
                catch (Exception ex)
                {
                    ExceptionHandler.ShowExceptionDialog(ex, true);
                }
            }

            if (IsLinkInstalled())
                ClearExternalAudiogramData();
        }

        private DateTime GetImportFileTimeStamp()
        {
            // Gives MinValue when no path is configured or the file is missing; a missing file is
            // also logged.
            DateTime lastWriteTime = System.DateTime.MinValue;
            String importFilePath = GetImportAudiometryDataFileName();
            if (importFilePath != string.Empty)
            {
                if (File.Exists(importFilePath))
                {
                    lastWriteTime = File.GetLastWriteTime(importFilePath);
                }
                else
                {
                    OdsTrace.Instance.WriteVerbose(ResourceStrings.LinkFileNotFound + "\r\n" + importFilePath);
                }
            }
            return lastWriteTime;
        }

        private static readonly ExternalAction ClearExternalAudiogram = new ExternalAction("1023clr.exe", null, null, "UnknownErrorFrom1023Clr");

        /// <summary>
        /// Runs the external clear tool only when the link file is still the one last imported. A
        /// recorded import must exist, the file must exist, and its write time must equal the
        /// recorded one; a newer file is left alone.
        /// </summary>
        private void ClearExternalAudiogramData()
        {
            DateTime importFileTimeStamp = GetImportFileTimeStamp();
            if (_importFileLastModified == DateTime.MinValue || ((importFileTimeStamp != _importFileLastModified) || (importFileTimeStamp == DateTime.MinValue)))
                return;

            ClearExternalAudiogram.Execute();
        }

        public bool IsLinkInstalled()
        {
            return GetImportAudiometryDataFileName() != string.Empty;
        }

        /// <summary>
        /// One shared static action; its owner and path are set before each run, and Dispose clears
        /// the owner.
        /// </summary>
        private static readonly GetExternalDataAction GetExternalData = new GetExternalDataAction("1023GetData.exe", "AudiometerApplicationIsNotRunning", "AudiometerApplicationExportError", "WaitingForExternalGetDataToFinish");

        private void GetExternalAudiogramData(string xmlPath)
        {
            // Without the link installed nothing runs, and xmlPath is not read.
            if (!this.IsLinkInstalled())
                return;

            GetExternalData.Owner = this;
            GetExternalData.XmlPath = xmlPath;
            GetExternalData.Execute();
        }

        /// <summary>
        /// Returns at most one action: the current record, when it belongs to this module, uses the
        /// supported format with an extension no newer than supported, matches the connected device
        /// type, and is not open for write. In every other case the array is empty.
        /// </summary>
        public IAction[] GetActionsForExport()
        {
            var count = 0;
            IAction currentAudiogram = null;

            if (this.Audiogram == null || _forceLoad)
            {
                _forceLoad = false;
                FetchAudiogram();
            }

            if (this.Audiogram != null
                && this.Audiogram.ActionData.ModuleId == AudioMeasurement.ModuleId
                && this.Audiogram.ActionData.Format == AudioMeasurement.SupportedFormat
                && this.Audiogram.ActionData.FormatExt <= AudioMeasurement.SupportedFormatExt
                && this.Audiogram.ActionData.DeviceType == Audiometer.DeviceTypeId
                && !this.Audiogram.CanWrite)
            {
                currentAudiogram = new Action((ActionData) this.Audiogram.ActionData.Clone(),
                                              this.Audiogram,
                                              ((ActionData) this.Audiogram.ActionData.Clone()).Format);
                count++;
            }

            // The count-then-fill steps build an array of length 0 or 1.
            var actionsForExport = new IAction[count];
            count = 0;

            if (currentAudiogram != null)
            {
                actionsForExport[count] = currentAudiogram;
                count++;
            }

            return actionsForExport;
        }

        /// <summary>
        /// Collects for printing the current record first, then each action in AllActions whose
        /// timestamp differs from the current record's (so it is not listed twice), then the
        /// loudness-scaling measurements. Actions that fail to convert are logged and left out.
        /// </summary>
        public IAction[] GetActionsForPrinting()
        {
            IAction currentAudiogram = null;

            if (this.Audiogram == null || _forceLoad)
            {
                _forceLoad = false;
                FetchAudiogram();
            }

            List<IAction> actionsForPrinting = new List<IAction>();

            if (this.Audiogram != null)
            {
                // make a copy of the current audiogram data
                currentAudiogram = new Action((ActionData) this.Audiogram.ActionData.Clone(),
                                              this.Audiogram,
                                              (short)AudioMeasurement.SupportedFormat);
            }

            if (currentAudiogram != null)
            {
                actionsForPrinting.Add(currentAudiogram);
            }

            for (int i = 0; i < AllActions.Length; i++)
            {
                try
                {
                    // throws an exception if the action data is not in a supported format
                    AudioMeasurement audiogram = AudioMeasurementFromAction(AllActions[i], true);

                    // Actions are matched by the DateTime in their ActionId only; two actions with
                    // the same time are treated as the same record.
                    if (currentAudiogram == null || audiogram.ActionData.ActionId.DateTime != currentAudiogram.ActionData.ActionId.DateTime)
                    {
                        actionsForPrinting.Add(new Action((ActionData)audiogram.ActionData.Clone(), audiogram, (short)AudioMeasurement.SupportedFormat));
                    }
                }
                catch (Exception ex)
                {
                    OdsTrace.Instance.WriteError(string.Format("Exception caugth in Converting AudioMeasurement from NOAH in AudServices GetActionsForPrinting: {0}", ex.Message));
                }
            }
            var eraMeasurements = LoudnessScalingDataHandler.GetActionsForPrinting();
            actionsForPrinting.AddRange(eraMeasurements);

            return actionsForPrinting.ToArray();
        }

        /// <summary>
        /// With a record loaded and a device connected outside manual entry, the device info is
        /// offered to the record first. A missing listener is logged as a warning.
        /// </summary>
        internal void OnAudiogramChanged()
        {
            if (this.Audiogram != null)
            {
                OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name + " " + this.Audiogram.ActionData.ActionId);

                if (this.Audiometer.Connected && !this.Audiometer.ManualEntry)
                    this.SetDeviceInfo(this.Audiometer.DeviceInfo);
            }
            else
                OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name + " [Empty]");

            if (this.AudiogramChanged != null)
                this.AudiogramChanged(this, EventArgs.Empty);
            else
                OdsTrace.Instance.WriteWarning(
                    "Service.OnAudiogramChanged says: No-one is listening for the AudiogramChanged event!");
        }

        /// <summary>
        /// Updates the DeviceInfo of the audiogram.
        /// </summary>
        /// <param name="deviceInfo"></param>
        private void SetDeviceInfo(IDeviceInfo deviceInfo)
        {
            // Outside the class's own writes, the record's device info is left untouched.
            if (!this._thisIsOurOwnChange)
                return;

            // The tone and speech parts are each replaced only when the calibration date or the
            // serial number differs.
            if (this._audiogram.Tone.DeviceInfo.DateOfLastCalibration != deviceInfo.DateOfLastCalibration || this._audiogram.Tone.DeviceInfo.SerialNumber != deviceInfo.SerialNumber)
                this._audiogram.Tone.DeviceInfo = deviceInfo;

            if (this._audiogram.Speech.DeviceInfo.DateOfLastCalibration != deviceInfo.DateOfLastCalibration || this._audiogram.Speech.DeviceInfo.SerialNumber != deviceInfo.SerialNumber)
                this._audiogram.Speech.DeviceInfo = deviceInfo;

            // In manual entry both serials are then overwritten with the manual-entry serial from
            // runtime state.
            if (this.Configuration.GeneralMeasurementSettings.ManualEntry)
                this._audiogram.Tone.DeviceInfo.SerialNumber = this._audiogram.Speech.DeviceInfo.SerialNumber = this.Configuration.RuntimeState.ManualEntrySerialNumber;
        }

        public event EventHandler AudiogramChanged;

        internal void OnAllActionsChanged()
        {
            if (this.AllActionsChanged != null)
                this.AllActionsChanged(this, EventArgs.Empty);
        }

        public event EventHandler AllActionsChanged;
        #endregion Audiogram
        #region ClientList
        /// <summary>
        /// Asks the kernel for the client-list path on every read and copies it to DefaultPath,
        /// reusing the weakly held list or building a new one.
        /// </summary>
        public IClientList ClientList
        {
            get
            {
                var cl = this._wrClientList.Target;

                var response = new GetGlobalValueNotification(GlobalValue.ClientListPath, null);
                NotificationEngine.Instance.Execute(response);

                if (cl == null)
                    this._wrClientList.Target = cl = new ClientList(Audiometer);

                cl.DefaultPath = (string)response.Value;

                return cl;
            }
        }
        #endregion ClientList

        #region NotificationEngine
        public NotificationEngine NotificationEngine
        {
            [DebuggerStepThrough]
            get { return BriteMex.Plugin.Aud.Logic.NotificationEngine.Instance; }
        }
        #endregion NotificationEngine

        /// <summary>
        /// A new side is taken only when a connected device that can be controlled is present;
        /// otherwise the assignment is ignored. With multi-speaker measurement the side goes out as
        /// a MultiSpeaker command, else as routing on the current stimulus channel. SetEarState
        /// later sets the field from what the device reports.
        /// </summary>
        public EarStates Ear
        {
            [DebuggerStepThrough]
            get { return this._ear; }
            set
            {
                if (this._ear != value && this.Audiometer != null && this.Audiometer.Connected && this.Audiometer.DeviceCapabilities.CanBeControlled)
                {
                    this._ear = value;
                    IMeasurementSettings msind;
                    this.Audiometer.GetMeasurementSettings(out msind);
                    if (msind.MeasCond.UseMultiSpeaker)
                    {
                        this.OnCommandRequest(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.MultiSpeaker, value)));
                    }
                    else
                    {
                        var routing = EnumUtil.GetRouting(value);
                        var stimChannel = MeasCondHelper.GetStimulusChannel(msind.MeasCond);
                        this.OnCommandRequest(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.SetRouting, routing, stimChannel)));
                    }
                }
            }
        }

        #region ACP KeyEvent
        /// <summary>
        /// The panel is fetched from the container on first read.
        /// </summary>
        public IACP Acp
        {
            get
            {
                if (_acp == null)
                    CreateACP();
                return _acp;
            }
        }

        /// <summary>
        /// Fetches the panel from the container under "ACPDevice" and subscribes to its firmware
        /// and connection events. Key and encoder events are subscribed only when ACPHandler is
        /// built.
        /// </summary>
        private void CreateACP()
        {
            if (Container == null) throw new ArgumentException("facadeContainer");
            if (Container.Components == null) throw new ArgumentException("facadeContainer.Components");

            _acp = (IACP)Container.Components["ACPDevice"];

            _acp.FirmwareUpgradeAvailable += new EventHandler<FirmwareUpgradeAvailableEventArgs>(acp_FirmwareUpgradeAvailable);
            _acp.ConnectedChanged += new EventHandler(acp_ConnectedChanged);
        }
        #endregion

        #region MPANL
        /// <summary>
        /// Built on first read from the configuration and the device, and told the active modality
        /// at once.
        /// </summary>
        public MpanlHandler MpanlHandler
        {
            get
            {
                if (_mpanlHandler == null)
                {
                    _mpanlHandler = new MpanlHandler(this.Configuration, Audiometer);
                    _mpanlHandler.ActiveTM = GetTM(this.ActiveTestModality);
                }
                return _mpanlHandler;
            }
        }
        #endregion

        #region Sound Level Meter
        public BackgroundNoiseMeasurementByMeansOfRemNotification.SoundLevelMeterStateEnum SoundLevelMeterState { get; private set; }

        public event EventHandler<EventArgs<BackgroundNoiseMeasurementByMeansOfRemNotification.SoundLevelMeterStateEnum>> SoundLevelMeterStateChanged;

        /// <summary>
        /// Raises SoundLevelMeterStateChanged only when the state actually changes.
        /// </summary>
        public void SetSoundLevelMeterState(BackgroundNoiseMeasurementByMeansOfRemNotification.SoundLevelMeterStateEnum soundLevelMeterState)
        {
            if (this.SoundLevelMeterState != soundLevelMeterState)
            {
                this.SoundLevelMeterState = soundLevelMeterState;

                if (this.SoundLevelMeterStateChanged != null)
                {
                    this.SoundLevelMeterStateChanged(this, new EventArgs<BackgroundNoiseMeasurementByMeansOfRemNotification.SoundLevelMeterStateEnum>(soundLevelMeterState));
                }
            }
        }
        #endregion
        /// <summary>
        /// Announces the firmware upgrade as a command and starts an asynchronous panel connect
        /// when the panel is not connected.
        /// </summary>
        void acp_FirmwareUpgradeAvailable(object sender, FirmwareUpgradeAvailableEventArgs e)
        {
            OnCommandRequest(new EventArgs<string>("AcpFirmwareUpgradeAvailableCommand"));
            if (!Acp.Connected)
                Acp.ConnectAsync();
        }

        #region Dosimeter
        /// <summary>
        /// Built on first read and given this service.
        /// </summary>
        public Dosimeter Dosimeter
        {
            get
            {
                if (_dosimeter == null)
                {
                    _dosimeter = new Dosimeter(this);
                }
                return _dosimeter;
            }
        }
        #endregion

        #region Audiometer
        public IAudioDevice Audiometer
        {
            get
            {
                if (_audiometer == null)
                    CreateAudiometer();
                return _audiometer;
            }
        }

        /// <summary>
        /// Builds the device object and subscribes its events, detection included, so detection
        /// starts here. It publishes the device capabilities to runtime state and loads the
        /// configured options. Options without a device name are dropped. The name "Demo" is
        /// rewritten in both DeviceName and DisplayName before the device receives a clone.
        /// </summary>
        private void CreateAudiometer()
        {
            this._audiometer = new AudioDevice();
            this._audiometer.MeasurementDataChanged += this.audiometer_MeasurementDataChanged;
            this._audiometer.ClientChanged += this._audiometer_ClientChanged;
            this._audiometer.DeviceValidated += this._audiometer_DeviceValidated;

            this._audiometer.BeforeConnect += this._audiometer_BeforeConnect;
            this._audiometer.MeasurementSettingsChanged += this._audiometer_MeasurementSettingsChanged;
            this._audiometer.PatientResponse += this._audiometer_PatientResponse;
            this._audiometer.DeviceDetectedEvent += Audiometer_DeviceDetectedEvent;

            Configuration.RuntimeState.DeviceCapabilities = Audiometer.DeviceCapabilities;

            if (Configuration.PluginConfiguration.DeviceOptions != null)
            {
                if (Configuration.PluginConfiguration.DeviceOptions.DeviceName == null)
                {
                    Configuration.PluginConfiguration.DeviceOptions = null;
                }
                else
                {
                    if (Configuration.PluginConfiguration.DeviceOptions.DeviceName == "Demo")
                        Configuration.PluginConfiguration.DeviceOptions.DeviceName = Configuration.PluginConfiguration.DeviceOptions.DisplayName = "T1 Demo";
                    this._audiometer.Configuration = Configuration.PluginConfiguration.DeviceOptions.Clone();

                    this._audiometer.ManualEntry = Configuration.GeneralMeasurementSettings.ManualEntry;

                    this._expectedDevice = new DeviceOptions(Configuration.PluginConfiguration.DeviceOptions.DisplayName, Configuration.PluginConfiguration.DeviceOptions.SerialNumber);
                }
            }
            // Runs whether or not options were loaded, so GeneralMeasurementSettings.Audiometer
            // always follows the device kind.
            Configuration.GeneralMeasurementSettings.Audiometer = this._audiometer.DeviceCapabilities.Audiometer;
        }
        #endregion
        #region Masker Tagging

        private TrailMarkHandler _trailMarkHandler;
        private TrailMarkHandler TrailMarkHandler
        {
            get
            {
                if (_trailMarkHandler == null)
                {
                    _trailMarkHandler = new TrailMarkHandler();
                }
                return _trailMarkHandler;
            }
        }
        #endregion
        /// <summary>
        /// Handles three cases by detected kind. Configured kind and connected: leave manual entry.
        /// Configured kind, not connected, no wizard pending: leave manual entry or connect. Any
        /// other kind: record its options, and when the current device is unusable, make the found
        /// device the configured one and connect or leave manual entry. The work is queued on the
        /// synchronizer.
        /// </summary>
        private void Audiometer_DeviceDetectedEvent(object sender, Tuple<Audiometers, DeviceOptions> e)
        {
            var audiometer = e.Item1;
            if (this._audiometer.DeviceCapabilities.Audiometer == audiometer && this.Audiometer.Connected)
            {
                if (Configuration.GeneralMeasurementSettings.ManualEntry && !this._blockManualEntryUpdate)
                {
                    Synchronizer.GetInstance().Invoke(() => DisableManualEntry());
                }
            }
            else if (this._audiometer.DeviceCapabilities.Audiometer == audiometer && !this.Audiometer.Connected && !Configuration.PluginConfiguration.LaunchConfigurationWizard)
            {
                if (Configuration.GeneralMeasurementSettings.ManualEntry)
                {
                    if (!this._blockManualEntryUpdate)
                    {
                        Synchronizer.GetInstance().Invoke(() =>
                                                              {
                                                                  DisableManualEntry();
                                                              });
                    }
                }
                else
                    this.Connect();
            }
            else
            {
                var devOptions = e.Item2;
                if (devOptions != null)
                {
                    Configuration.PluginConfiguration.AddDevice(devOptions);
                    // The current device counts as unusable when it is in manual entry, is a
                    // missing USB device for which IsIteraOrXeta is false, or is a connected demo
                    // device.
                    if ((!this.Audiometer.Connected && this.Audiometer.ManualEntry) ||
                        (!this.Audiometer.Connected && !this.Audiometer.DeviceCapabilities.RealAudiometer.IsIteraOrXeta() && !this.Audiometer.IsUsbAudiometerPresent(this.Audiometer.DeviceCapabilities.RealAudiometer))
                        || (this.Audiometer.Connected && this.Audiometer.DeviceCapabilities.RealAudiometer.IsDemoDevice()))
                    {
                        if (!this._disposing)
                        {
                            Synchronizer.GetInstance().Invoke(() => 
                            {
                                // Only a different device replaces the configured options, since
                                // the assignment fires the DeviceOptions change handler.
                                if (Configuration.PluginConfiguration.DeviceOptions == null || !Configuration.PluginConfiguration.DeviceOptions.Equals(devOptions))
                                {
                                    Configuration.PluginConfiguration.DeviceOptions = devOptions;
                                }

                                if (!Audiometer.Connected && !Configuration.PluginConfiguration.LaunchConfigurationWizard)
                                {
                                    if (Configuration.GeneralMeasurementSettings.ManualEntry)
                                    {
                                        if (!_blockManualEntryUpdate)
                                        {
                                            DisableManualEntry();
                                        }
                                    }
                                    else
                                    {
                                        Connect();
                                    }
                                }
                        });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enabling subscribes only when the device reports detection off. Disabling always
        /// unsubscribes, which does nothing when no handler is attached.
        /// </summary>
        public void ChangeDeviceDetectionState(bool enable)
        {
            if (enable)
            {
                if (!this.Audiometer.IsDeviceDetectionEnabled())
                {
                    this._audiometer.DeviceDetectedEvent += Audiometer_DeviceDetectedEvent;
                }
            }
            else
            {
                    this._audiometer.DeviceDetectedEvent -= Audiometer_DeviceDetectedEvent;
            }
        }

        /// <summary>
        /// Gets the audiometer based on the manual entry check box and serial number
        /// </summary>
        /// <returns></returns>
        private Audiometers GetSelectedAudiometer()
        {
            string device = "";
            if (Configuration.GeneralMeasurementSettings.ManualEntry)
            {
                device = "Manual";
            }
            else if (Configuration.PluginConfiguration.DeviceOptions != null)
            {
                var selOptions = Configuration.PluginConfiguration.DeviceOptions;
                device = selOptions.DeviceName;
            }
            // An empty name is passed when neither manual entry nor device options apply; how that
            // name maps is up to EnumUtil.
            return EnumUtil.AudiometerFromDeviceName(device);
        }

        /// <summary>
        /// This method updates the license information.
        /// <para>NOTE: This method clears the license information and must therefore only be called when the old license information is not required.</para>
        /// </summary>
        public void UpdateLicense(bool forceUpdateLicense = false)
        {
            // Rebuilds licenses only when the selected audiometer differs from the last one
            // licensed, or when forced, as after device validation. The switch below keys on the
            // device's reported kind, while the skip test uses the selection.
            Audiometers selectedAudiometer = GetSelectedAudiometer();

            if (_prevAudiometer == null || _prevAudiometer != selectedAudiometer || forceUpdateLicense)
            {
                try
                {
                    string serial = Audiometer.DeviceInfo.SerialNumber;
                    // Feature and entitlement licenses are cleared first, so each case below
                    // installs the full set for its device.
                    FeatureLicenseControl.Instance.Clear("", new System.Collections.Generic.List<LicenseType> { LicenseType.ENTITLEMENT, LicenseType.FEATURE });
                    LicenseFeatureGroup group = LicenseFeatureGroup.AudFeatureGroup;


                    switch (this._audiometer.DeviceCapabilities.Audiometer)
                    {
                        case Audiometers.Aurical:
                            OdsTrace.Instance.WriteVerbose("Read features from aurical");
                            byte[] encryptedLicenseAurical;
                            // A license read from the device is used, together with the limited
                            // extension license, when it holds any non-zero byte; otherwise the
                            // default license for this kind is used. The masking entitlement is
                            // added after the if, whether or not the read succeeded.
                            if (Audiometer.ReadLicenseFromDevice(out encryptedLicenseAurical))
                            {
                                // Int32.Parse throws on a non-numeric serial. The catch below logs
                                // the error and _prevAudiometer stays unchanged, so the next call
                                // tries again.
                                Int32 deviceSerialNumber = Int32.Parse(Audiometer.DeviceInfo.SerialNumber);

                                if (ContainsLicense(encryptedLicenseAurical))
                                {
                                    FeatureLicenseControl.Instance.AddEncryptedLicense(serial, LicenseType.FEATURE,
                                        deviceSerialNumber, encryptedLicenseAurical, group);

                                    FeatureLicenseControl.Instance.AddEncryptedLicense(serial, LicenseType.FEATURE, 0,
                                        FeatureLicenseControl.LimitedAuricalAudExtentionLicense,
                                        group, true);
                                }
                                else
                                {
                                    FeatureLicenseControl.Instance.AddEncryptedLicense(serial, LicenseType.FEATURE, 0,
                                        FeatureLicenseControl.DefaultAuricalAudLicense,
                                        group);
                                }
                            }
                            else
                            {
                                OdsTrace.Instance.WriteError("Error reading features from aurical");
                            }
                            FeatureLicenseControl.Instance.AddEncryptedLicense(serial, LicenseType.ENTITLEMENT, 0,
                        FeatureLicenseControl.AuricalAudMaskingLicense,
                        group);
                            break;
                        case Audiometers.Dragonfly:
                            OdsTrace.Instance.WriteVerbose("Read features from dragonfly");
                            byte[] encryptedLicenseDragonfly;
                            // Unlike the case above, here the masking entitlement is added only
                            // when the license read succeeded.
                            if (Audiometer.ReadLicenseFromDevice(out encryptedLicenseDragonfly))
                            {
                                Int32 deviceSerialNumberDragonfly = Int32.Parse(Audiometer.DeviceInfo.SerialNumber);

                                if (ContainsLicense(encryptedLicenseDragonfly))
                                {
                                    FeatureLicenseControl.Instance.AddEncryptedLicense(serial, LicenseType.FEATURE,
                                        deviceSerialNumberDragonfly, encryptedLicenseDragonfly, group);
                                }
                                else
                                {
                                    FeatureLicenseControl.Instance.AddEncryptedLicense(serial, LicenseType.FEATURE, 0,
                                        FeatureLicenseControl.DefaultDragonflyLicense,
                                        group);
                                }

                                FeatureLicenseControl.Instance.AddEncryptedLicense(serial, LicenseType.ENTITLEMENT, 0,
                                    FeatureLicenseControl.DragonflyMaskingLicense,
                                    group);
                            }
                            else
                            {
                                OdsTrace.Instance.WriteError("Error reading features from dragonfly");
                            }
                            break;
                        case Audiometers.Astera:
                            FeatureLicenseControl.Instance.AddEncryptedLicense(serial, LicenseType.FEATURE, 0,
                                FeatureLicenseControl.DefaultAsteraLicense,
                                group);
                            break;
                        case Audiometers.Manual:
                            FeatureLicenseControl.Instance.AddEncryptedLicense(serial, LicenseType.FEATURE, 0,
                                    FeatureLicenseControl.ManualEntryLicense,
                                    group);
                            FeatureLicenseControl.Instance.AddEncryptedLicense(serial, LicenseType.ENTITLEMENT, 0,
                                    FeatureLicenseControl.AuricalAudMaskingLicense,
                                    group);
                            break;
                        case Audiometers.Unknown:
                            FeatureLicenseControl.Instance.AddEncryptedLicense(serial, LicenseType.FEATURE, 0,
                                    FeatureLicenseControl.DefaultAsteraDemoLicense,
                                    group);
                            break;

                        case Audiometers.AuricalOld:
                            FeatureLicenseControl.Instance.AddEncryptedLicense(serial, LicenseType.FEATURE, 0,
                                    FeatureLicenseControl.DefaultAuricalAudDemoLicense,
                                    group);
                            FeatureLicenseControl.Instance.AddEncryptedLicense(serial, LicenseType.ENTITLEMENT, 0,
                                    FeatureLicenseControl.AuricalAudMaskingLicense,
                                    group);
                            break;
                        case Audiometers.Maestro:
                            FeatureLicenseControl.Instance.AddEncryptedLicense(serial, LicenseType.FEATURE, 0,
                                    FeatureLicenseControl.DefaultDragonflyLicense,
                                    group);
                            FeatureLicenseControl.Instance.AddEncryptedLicense(serial, LicenseType.ENTITLEMENT, 0,
                                    FeatureLicenseControl.DragonflyMaskingLicense,
                                    group);
                            break;

                    }
                    // Recorded only after the rebuild succeeded.
                    _prevAudiometer = selectedAudiometer;

                    this.Configuration.ToneMeasurementSettings.UpdateLicense();
                }
                catch (Exception ex)
                {
                    OdsTrace.Instance.TraceException(ex);
                }
            }
        }

        /// <summary>
        /// True as soon as one byte is non-zero; an empty array, or one with only zero bytes,
        /// counts as holding no license.
        /// </summary>
        private bool ContainsLicense(byte[] encryptedLicense)
        {
            foreach (var item in encryptedLicense)
            {
                if (item != 0)
                    return true;
            }
            return false;
        }

        #region Trail Markers
        private void InitializeTrail(bool basedOnExisting)
        {
            this.TrailMarkHandler.InitializeTrail(basedOnExisting);
        }




        #endregion
        /// <summary>
        /// Each device settings change updates, in this order, the ear state, the disconnect timer,
        /// the SRT starting level and the trail marks.
        /// </summary>
        void _audiometer_MeasurementSettingsChanged(object sender, MeasurementSettingsEventArgs e)
        {
            SetEarState(e.Full, e.Delta);
            this.UpdateAmbientNoiseMeasurementConnectionTimeout(e.Full, e.Delta);
            this.DetectSrtAndSetInitialIntensity(e);
            this.TrailMarkHandler.LeaveTrailMarks(e.Full, e.Delta);
        }

        void _audiometer_PatientResponse(object sender, PatientResponseEventArgs e)
        {
            this.TrailMarkHandler.LeavePatientResponseTrailMark(e);
        }

        /// <summary>
        /// When an SRT speech test is set up and the level should follow the pure-tone average,
        /// requests a starting intensity based on the calculated pure-tone average.
        /// </summary>
        /// <param name="e"></param>
        private void DetectSrtAndSetInitialIntensity(MeasurementSettingsEventArgs e)
        {
            // Requires an SRT measurement in the full settings, a delta carrying a measurement
            // condition, the set-level-to-PTA option and the Speech modality.
            if (e.Full?.MeasCond == null
                || e.Full.MeasCond.SpeechMeasurementType != SpeechMeasurementType.SRT) return;
            if (e.Delta?.MeasCond == null) return;
            if (!this.Configuration.SpeechMeasurementSettings.SetLevelToPta || this._activeTestModality.TestModality != TM.Speech) return;
            // Returns only when the delta changes neither output and its measurement type is not
            // SRT.
            if (e.Delta.MeasCond.SignalOutput1 == null
                && e.Delta.MeasCond.SignalOutput2 == null
                && e.Delta.MeasCond.SpeechMeasurementType != SpeechMeasurementType.SRT) return;
            var ptaValue = this.CalculatePta();
            if (!ptaValue.HasValue) return;
            CPCommandDescriptor ptaDescriptor = new CPCommandDescriptor(CPCommandID.StartingIntensityBasedOnPta, ptaValue.Value);
            // Posting defers the command until this settings change has been handled.
            // SynchronizationContext.Current must be non-null on this thread.
            SynchronizationContext.Current.Post((x) => this.OnCommandRequest(new EventArgs<CPCommandDescriptor>(ptaDescriptor)), null);
        }

        /// <summary>
        /// This method sets the earstate based in the new receieved measurementsettings
        /// </summary>
        /// <param name="measSettings"></param>
        private void SetEarState(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaSettings)
        {
            if (this._activeTestModality == null)
            {
                OdsTrace.Instance.WriteVerbose("SetEarState says: [activeTestModality==null]. I'm out of here.");
                return;
            }
            // Free-field speech takes the side of channel 1 only; other modalities let
            // MeasCondHelper decide the side.
            var ear = this._activeTestModality.TestModality == TM.FreeFieldSpeech ? MeasCondHelper.GetSide(measSettings.MeasCond, Channel.Channel1) : MeasCondHelper.GetSide(measSettings.MeasCond);
            var stimChannel = MeasCondHelper.GetStimulusChannel(measSettings.MeasCond);
            var channelchanged = MeasurementSettingsHelper.NewValueTransducer(deltaSettings, stimChannel);
            // The notification goes out when the side changes, or when the delta gives the
            // stimulus channel a new transducer.
            if ((ear != this._ear) || channelchanged)
            {
                this._ear = ear;
                EarStateChangedNotification notification = new EarStateChangedNotification();
                NotificationEngine.Instance.Execute(notification);
            }
            else
            {
                OdsTrace.Instance.WriteVerbose("SetEarState says: I'm not doing anything");
            }

        }

        private void _audiometer_BeforeConnect(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }


        /// <summary>
        /// This method creates a new audiogram with either an empty or copied tone audiogram and an empty copied speech test based
        /// on the value of the <paramref name="basedOnExisting"/> parameter
        /// </summary>
        /// <param name="basedOnExisting"></param>
        public bool CreateNewAudiogramAction(bool basedOnExisting, bool clearDevice)
        {
            // Returns false, changing nothing, when the current record refuses to end editing.
            // Otherwise it refreshes AllActions, replaces the record with a copy or a blank one
            // and resets the trail. With clearDevice, a data-storing device starts a new session
            // now, or at the next validation when disconnected.
            if (this.Audiogram != null)
            {
                if (!this.Audiogram.EndEditing(false))
                {
                    return false;
                }
                AllActions = GetAudiogramActionsFromKernel();

                if (basedOnExisting)
                {
                    createNewAudiogramActionBasedOnExisting();
                }
                else
                {
                    createBlankAudiogram();
                }
                InitializeTrail(basedOnExisting);
            }
            else
            {
                InitializeTrail(false);
            }
            this._pendingNewSession = false;
            if (clearDevice)
            {
                if (this._audiometer.DeviceCapabilities.CanPersistToneData || this._audiometer.DeviceCapabilities.CanPersistSpeechData)
                {
                    if (this.Audiometer.Connected)
                    {
                        this._audiometer.NewSession();
                    }
                    else
                    {
                        this._pendingNewSession = true;
                    }
                }
            }

            RmeService.UpdateDashboard(this.ActiveTestModality, false);
            SpeechTestHandler.Instance.ResetScore(addSpeechMeasurement: true);
            return true;
        }

        private void createNewAudiogramActionBasedOnExisting()
        {
            // The clone is taken before Audiogram is set to null, which raises AudiogramChanged.
            // The copy then gets a new action id, the module, the description, the Manual device
            // type and the current time before being opened for write.
            var newRecord = OdsTrace.Instance.CastWithErrorLog<AudioMeasurement>(this.Audiogram.Clone());
            Audiogram = null;
            newRecord.ActionDate = DateTime.Now;
            newRecord.ActionData.ActionId = new ActionId((DataType)((short)DataType.FreeFieldAudiogram),
                                                         newRecord.ActionDate);
            newRecord.ActionData.ModuleId = (int)CommonNoahModuleId.AudioPlugIn;
            newRecord.ActionData.Description = MeasurementBase.NoahDescription;
            newRecord.ActionData.DeviceType = (short)Audiometers.Manual;
            newRecord.ActionData.LastModifiedDate = newRecord.ActionDate;
            newRecord.ActionData.ActionGroup = newRecord.ActionDate;
            newRecord.AudiometricProperty.DateTestPerformed = newRecord.ActionDate;

            newRecord.OpenForWrite(IsUndoEnabled());
        }

        private void createBlankAudiogram()
        {
            Audiogram = CreateBlankMeasurement();
        }

        /// <summary>
        /// Built on first read; its command requests are forwarded through CommandRequest.
        /// </summary>
        private Config2Device Config2Device
        {
            get
            {
                if (_config2Device == null)
                {
                    _config2Device = new Config2Device(this.Configuration, Audiometer);
                    _config2Device.CommandRequest += config2Device_CommandRequest;
                }
                return _config2Device;
            }
        }

        private ACPHandler ACPHandler
        {
            get
            {
                if (_acpHandler == null)
                {
                    // Passing Acp creates _acp when needed, so the key and encoder subscriptions
                    // below find the panel set.
                    _acpHandler = new ACPHandler(Configuration, Audiometer, Acp);
                    _acpHandler.CommandRequest += _acpHandler_CommandRequest;
                    _acpHandler.SpeechPlayerRequest += _acpHandler_PlayerRequest;
                    _acpHandler.ActiveTM = _activeTestModality != null ? _activeTestModality.TestModality : TM.Unknown;
                    _acp.KeyEvent += acp_KeyEvent;
                    _acp.EncoderEvent += acp_EncoderEvent;
                }
                return _acpHandler;
            }
        }

        void _acpHandler_PlayerRequest(object sender, EventArgs<PlayerButtonID> e)
        {
            // Player buttons are passed on only in the Speech modality; _activeTestModality must
            // be set when a button arrives.
            if (_activeTestModality.TestModality == TM.Speech)
                OnPlayerCommandRequest(e);
        }

        private void OnPlayerCommandRequest(EventArgs<PlayerButtonID> e)
        {
            if (this.PlayerCommandRequest != null)
                this.PlayerCommandRequest(this, e);
        }

        void acp_KeyEvent(object sender, AcpKeyEventArgs e)
        {
            var notification = new GetGlobalValueNotification(GlobalValue.RunningMode, null);
            NotificationEngine.Instance.Execute(notification);
            IRunningMode runningMode = (IRunningMode)notification.Value;

            // In silent tray mode key events go to AcpKeyEventToClient listeners instead of the
            // handler.
            if (runningMode.CurrentTrayMode && runningMode.TrayModeType == TrayModeType.SilentMode)
            {
                if (AcpKeyEventToClient != null)
                    AcpKeyEventToClient(sender, e);
            }
            else
                ACPHandler.HandleKeyEvent(e);
        }

        void acp_EncoderEvent(object sender, AcpEncoderEventArgs e)
        {
            var notification = new GetGlobalValueNotification(GlobalValue.RunningMode, null);
            NotificationEngine.Instance.Execute(notification);
            IRunningMode runningMode = (IRunningMode)notification.Value;

            // The same tray-mode split as acp_KeyEvent, for encoder turns.
            if (runningMode.CurrentTrayMode && runningMode.TrayModeType == TrayModeType.SilentMode)
            {
                if (AcpEncoderEventToClient != null)
                    AcpEncoderEventToClient(sender, e);
            }
            else
                ACPHandler.HandleEncoderEvent(e);
        }

        /// <summary>
        /// A panel command that needs another modality is parked, and a modality change is
        /// requested instead of sending it; the ActiveTestModality setter applies it afterwards.
        /// Every other request goes straight to CommandRequest.
        /// </summary>
        void _acpHandler_CommandRequest(object sender, EventArgs e)
        {
            if (e is EventArgs<CPCommandDescriptor>)
            {
                var cpcmd = ((EventArgs<CPCommandDescriptor>)e).Value;
                var wantedTM = RequiredTM(cpcmd);
                if (TMChangeRequired(wantedTM))
                {
                    this._parkedCmd = cpcmd;
                    this.EnsureTM(wantedTM);
                    return;
                }
            }
            this.OnCommandRequest(e);
        }

        /// <summary>
        /// A both-channel command while in dual free-field speech stays there. Otherwise only three
        /// command kinds ask for a modality: tone type gives HughsonWestlake, speech type gives
        /// Speech, and set-signal depends on the signal. All others give Unknown, meaning no
        /// change.
        /// </summary>
        private TM RequiredTM(CPCommandDescriptor cpcmd)
        {
            if (cpcmd.Channel == VirtualChannel.Both && this._activeTestModality != null && this._activeTestModality.TestModality == TM.FreeFieldDualSpeech)
                return TM.FreeFieldDualSpeech;

            var wantedTM = TM.Unknown;
            switch (cpcmd.CommandID)
            {
                case CPCommandID.ToneMeasurementType:
                    wantedTM = TM.HughsonWestlake;
                    break;
                case CPCommandID.SpeechMeasurementType:
                    wantedTM = TM.Speech;
                    break;
                case CPCommandID.SetSignal:
                    wantedTM = GetRequiredTM((Signal)cpcmd.Argument);
                    break;
            }
            return wantedTM;
        }

        /// <summary>
        /// Example: Signal.Tone in FreeFieldAudiogram stays FreeFieldAudiogram but gives
        /// HughsonWestlake from Speech; SpeechNoise from HughsonWestlake gives Speech. Unlisted
        /// signals give Unknown.
        /// </summary>
        private TM GetRequiredTM(Signal signal)
        {
            TM currentTM = this._activeTestModality != null ? this._activeTestModality.TestModality : TM.Unknown;
            switch (signal)
            {
                case Signal.Tone:
                case Signal.NarrowBandNoise:
                case Signal.HwMlb:
                    if (currentTM == TM.FreeFieldDualSpeech)
                        return TM.FreeFieldDualSpeech;
                    if (currentTM == TM.FreeFieldAudiogram)
                        return TM.FreeFieldAudiogram;
                    return TM.HughsonWestlake;
               case Signal.Pulsed:
                    return TM.HughsonWestlake;
                case Signal.SpeechNoise:
                    if (currentTM == TM.FreeFieldAudiogram)
                        return TM.FreeFieldAudiogram;
                    return TM.Speech;
                case Signal.WeberRight:
                case Signal.WeberLeft:
                    return TM.Speech;
                default:
                    return TM.Unknown;
            }
        }
        #region Handle Parked ACP Command
        /// <summary>
        /// The plugin must be in the correct modality before processing ACP events that make changes to MeasCond.
        ///
        /// The <see cref="CPCommandDescriptor"/> verification is deferred until all modalities are initialized
        /// during plugin startup (at which time we're guaranteed to have a complete picture).
        /// This prevents us from "signalling" the wrong TM.
        ///
        /// The ACP Command is executed before the measurement settings changes.
        /// If this isn't desirable, we need to implement a new mechanism.
        /// 
        /// We don't use pub sub for this, because we'll know whether we're waiting for a TestModality change in advance.
        /// </summary>
        private void HandleParkedACPCommand()
        {
            if (_parkedCmd == null) return;
            try
            {
                CPCommandDescriptor cmd = _parkedCmd;
                TM wantedTM = RequiredTM(cmd);
                switch (cmd.CommandID)
                {
                    case CPCommandID.ToneMeasurementType:
                        this.Configuration.ToneMeasurementSettings.MeasurementType = (ToneMeasurementType)cmd.Argument;
                        break;
                    case CPCommandID.SpeechMeasurementType:
                        this.Configuration.SpeechMeasurementSettings.MeasurementType = (SpeechMeasurementType)cmd.Argument;
                        break;
                    case CPCommandID.SetSignal:
                        // A parked set-signal is written only to the tone or speech settings of
                        // its channel, and any channel other than Channel1 counts as channel 2.
                        // Other wanted modalities leave the configuration unchanged.
                        if (wantedTM == TM.HughsonWestlake)
                        {
                            if (cmd.Channel == VirtualChannel.Channel1)
                                this.Configuration.ToneMeasurementSettings.Channel1.Signal = (Signal)cmd.Argument;
                            else
                                this.Configuration.ToneMeasurementSettings.Channel2.Signal = (Signal)cmd.Argument;
                        }
                        if (wantedTM == TM.Speech)
                        {
                            if (cmd.Channel == VirtualChannel.Channel1)
                                this.Configuration.SpeechMeasurementSettings.Channel1.Signal = (Signal)cmd.Argument;
                            else
                                this.Configuration.SpeechMeasurementSettings.Channel2.Signal = (Signal)cmd.Argument;
                        }

                        break;
                }
            }
            finally
            {
                // Cleared even when applying it throws, so a command is never applied twice.
                _parkedCmd = null;
            }
        }
        #endregion

        /// <summary>
        /// Requests a change only when a modality is active and differs from tm; Unknown, or no
        /// active modality, does nothing. The listeners of TestModalityChangeRequest perform the
        /// switch.
        /// </summary>
        public void EnsureTM(TM tm)
        {
            if (tm == TM.Unknown)
                return;
            if (this._activeTestModality != null && this._activeTestModality.TestModality != tm)
            {
                if (TestModalityChangeRequest != null)
                    TestModalityChangeRequest(this, new EventArgs<TM>(tm));
            }
        }

        private bool TMChangeRequired(TM wantedTM)
        {
            if (wantedTM == TM.Unknown)
                return false;
            return (this._activeTestModality != null && this._activeTestModality.TestModality != wantedTM);
        }

        public event EventHandler CommandRequest;

        void config2Device_CommandRequest(object sender, EventArgs<CPCommandDescriptor> e)
        {
            OnCommandRequest(e);
        }

        /// <summary>
        /// Every command this class emits passes through here; with no listener it is only logged.
        /// </summary>
        public void OnCommandRequest(EventArgs command)
        {
            if (this.CommandRequest != null)
                this.CommandRequest(this, command);
            else
                OdsTrace.Instance.WriteWarning("No-one is listening for the Aud.Logic.Service.CommandRequest event!");
        }

        /// <summary>
        /// After the device is validated, licenses are rebuilt by force, settings reporting is
        /// turned on, and the ear state is read. Then either the pending new session starts or the
        /// device's data is loaded. For a device outside manual entry it also checks each working
        /// transducer's calibration, syncs a changed serial into the configuration, and connects
        /// the panel.
        /// </summary>
        private void _audiometer_DeviceValidated(object sender, EventArgs e)
        {
            UpdateLicense(true);
            this.Config2Device.ActivetestModality = this._activeTestModality;
            this.Audiometer.MeasurementSettingsChangeEnabled = true;
            IMeasurementSettings msind;
            this.Audiometer.GetMeasurementSettings(out msind);
            // The full settings object is also cast to the delta interface, which requires its
            // runtime type to implement both.
            SetEarState(msind, (IDeltaMeasurementSettings)msind);

            if (_pendingNewSession)
                this.Audiometer.NewSession();
            else
                LoadDeviceData();

            _pendingNewSession = false;

            if (this.Audiometer.Connected && !this.Audiometer.ManualEntry)
            {
                var transducerInfos = new Dictionary<Transducers, TransducerInfo>();
                var foundInfo = true;
                try
                {
                    this.Audiometer.GetTransducerInfo(out transducerInfos);
                }
                catch (Exception)
                {
                    foundInfo = false;
                }
                if (foundInfo)
                {
                    string lastError = "";
                    foreach (Transducers tkey in transducerInfos.Keys)
                    {
                        TransducerInfo info = transducerInfos[tkey];
                        // Calibration counts as expired once its date plus one year lies before
                        // now; only transducers reporting Ok status are checked.
                        var calExpDate = info.CalibrationDate.AddYears(1);
                        if (info.Status == TransducerStatus.Ok)
                        {
                            if (calExpDate < DateTime.Now)
                            {
                                var warning = String.Format(ResourceStrings.WarningCalibrationExpired, info.Name, info.CalibrationDate);
                                warning = warning.Replace("\\r\\n", "\r\n");
                                // The same message is not shown twice in a row, while a transducer
                                // still within its calibration year re-enables its warning key.
                                if (warning != lastError)
                                {
                                    ExceptionHandler.ShowWarningDialog(tkey.ToString(), warning);
                                }
                                lastError = warning;
                            }
                            else
                            {
                                ExceptionHandler.EnableWarning(tkey.ToString());
                            }
                        }
                    }
                }
                // A serial differing from the expected one means the options were synced during
                // validation; the flag keeps the resulting change event from writing them back to
                // the device.
                if (this._expectedDevice != null && this._expectedDevice.SerialNumber != ((DeviceOptions)this._audiometer.Configuration).SerialNumber)
                {
                    // Serial number has been synced with configuration. Update plugin configuration.
                    _updatingDeviceOptions = true;
                    _expectedDevice = Configuration.PluginConfiguration.DeviceOptions = (DeviceOptions)this._audiometer.Configuration;
                    _updatingDeviceOptions = false;
                }
                if (!Acp.Connected)
                    Acp.ConnectAsync();
            }
        }

        /// <summary>
        /// On connect it sets runtime state and, with a connected device, refreshes the handler's
        /// modality and LEDs. On loss, each output channel that is on is switched off through a
        /// command before the user is told.
        /// </summary>
        private void acp_ConnectedChanged(object sender, EventArgs e)
        {
            if (Acp.Connected)
            {
                this.Configuration.RuntimeState.ACPConnectionState = ConnectionState.Connected;
                if (Audiometer.Connected)
                {
                    IMeasurementSettings msind;
                    this.Audiometer.GetMeasurementSettings(out msind);
                    this.ACPHandler.ActiveTM = this._activeTestModality != null ? this._activeTestModality.TestModality : TM.Unknown;
                    this.ACPHandler.UpdateAllLeds();
                }
            }
            else
            {
                IMeasurementSettings msind;
                this.Audiometer.GetMeasurementSettings(out msind);
                if (msind.Channel1On)
                    this.OnCommandRequest(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.SwitchChannel, false, Channel.Channel1)));
                if (msind.Channel2On)
                    this.OnCommandRequest(new EventArgs<CPCommandDescriptor>(new CPCommandDescriptor(CPCommandID.SwitchChannel, false, Channel.Channel2)));

                MessageBox.Show(StringResource.ACPLostConnection, StringResource.Info, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void _audiometer_ClientChanged(object sender, EventArgs e)
        {
            OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name);
            // Client changes reload device data through the synchronizer, but only while
            // connected.
            Synchronizer.GetInstance().Synchronize(a =>
            {
                if (this._audiometer.Connected)
                {
                    LoadDeviceData();
                }
            });
        }

        /// <summary>
        /// Undo is offered only when the device stores neither tone nor speech data.
        /// </summary>
        private bool IsUndoEnabled()
        {
            return !Audiometer.DeviceCapabilities.CanPersistToneData && !Audiometer.DeviceCapabilities.CanPersistSpeechData;
        }
        /// <summary>
        /// Loads the device's record into the plug-in. Nothing happens when the device stores no
        /// data or has just been removed.
        /// </summary>
        private void LoadDeviceData()
        {
            OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name);
            try
            {
                AudioMeasurement newAudiogram;
                try
                {
                    if (!this.ProvideAudiogram(out newAudiogram)) return;
                }
                catch (InvalidOperationException)
                {
                    //Unexpected device removal.
                    return;
                }
                // A record already open for write is refreshed in place by a
                // RefreshAudiogramCommand. Otherwise an empty device record just becomes current,
                // and one with data is opened for write as a new record.
                if (this._audiogram != null && this._audiogram.CanWrite)
                {
                    var command = new RefreshAudiogramCommand(newAudiogram);
                    // Both flags mark the write as the class's own while still forcing a masking
                    // rescan in ActionChanged.
                    this._forceMaskingScanning = true; this._thisIsOurOwnChange = true;
                    try
                    {
                        NotificationEngine.Instance.Execute(command);
                    }
                    finally
                    {
                        this._thisIsOurOwnChange = false; this._forceMaskingScanning = false;
                    }
                }
                else
                {
                    this._forceMaskingScanning = true; this._thisIsOurOwnChange = true;
                    try
                    {
                        if (newAudiogram.IsEmpty)
                        {
                            OdsTrace.Instance.WriteInfo("Audiogram is empty");
                            this.Audiogram = newAudiogram;
                        }
                        else
                        {
                            OdsTrace.Instance.WriteInfo("Audiogram contains data, let's OpenForWrite");
                            newAudiogram.OpenForWrite(IsUndoEnabled());
                        }
                    }
                    finally
                    {
                        this._thisIsOurOwnChange = false;
                        this._forceMaskingScanning = false;
                    }
                }
            }
            catch (System.NotSupportedException)
            {
                // This means that we're dealing with a Demo or Simulation device that supports neither ToneData nor SpeechData
            }
            catch
            {
                // Any other failure disconnects the device, deferred, and rethrows to the caller.
                LazyDisconnect();
                throw;
            }
        }

        /// <summary>
        /// Opens the record for write, then runs the transducer update for the given modality as
        /// the class's own write with a forced masking rescan.
        /// </summary>
        public void ModifyTransTypeForAcCurves(TM testModality)
        {
            if (this.Audiogram == null)
                return;

            this.Audiogram.OpenForWrite(IsUndoEnabled());

            var command = new UpdateACTransducerCommand(testModality, this.Configuration);
            this._thisIsOurOwnChange = this._forceMaskingScanning = true;
            try
            {
                NotificationEngine.Instance.Execute(command);
            }
            finally
            {
                this._thisIsOurOwnChange = this._forceMaskingScanning = false;
            }
        }

        /// <summary>
        /// Used to update a complete Audiogram when device serial number has been updated during validation.
        /// More data properties may also need to be updated in this case.
        /// </summary>
        public void CommitCompleteAudiogram()
        {
            // Sends the current record back through a RefreshAudiogramCommand so the kernel's copy
            // picks up properties changed in place.
            var newAudiogram = this.Audiogram;
            if (newAudiogram == null)
                return;

            var command = new RefreshAudiogramCommand(newAudiogram);
            this._thisIsOurOwnChange = this._forceMaskingScanning = true;
            try
            {
                NotificationEngine.Instance.Execute(command);
            }
            finally
            {
                this._thisIsOurOwnChange = this._forceMaskingScanning = false;
            }
        }

        /// <summary>
        /// Skipped with no record, or a record whose manual entry type is Other. The difference is
        /// new minus old per key: old {500:10, 1000:20} and new {500:15, 2000:5} give {500:5,
        /// 1000:-20, 2000:5}. Keys only in the old table get 0 minus old, and keys only in the new
        /// table keep the new value.
        /// </summary>
        public void UpdateEraControlPanelSettings()
        {
            var currentAudiogram = this.Audiogram;
            if (currentAudiogram == null
                || currentAudiogram.Tone.ManualEntryType == ManualEntryType.Other
                )
                return;
            var oldDictionary = GetSelectedConversionTable();
            // A record with no table is compared against an empty one, so every difference is
            // minus the old value.
            var newDictionary = currentAudiogram.Tone.EraConversionTable == null
                                    ? new ERAConversionTable()
                                    : currentAudiogram.Tone.EraConversionTable;

            var diffDictionary = new ERAConversionTable();
            foreach (var key in oldDictionary.Keys)
            {
                var val = newDictionary.ContainsKey(key) ? newDictionary[key] : 0;
                diffDictionary.Add(key, val - oldDictionary[key]);
            }
            foreach (var key in newDictionary.Keys)
            {
                if (!diffDictionary.ContainsKey(key))
                    diffDictionary.Add(key, newDictionary[key]);
            }
            var currentEraType = this.Configuration.GeneralMeasurementSettings.EraType;
            var currentManualEntrySelection = this.Configuration.ToneMeasurementSettings.ERAConversionSelection;

            currentAudiogram.OpenForWrite(IsUndoEnabled());
            var updateCommand = new UpdateEraSettingsCommand(oldDictionary,
                                                             diffDictionary,
                                                             currentEraType,
                                                             currentManualEntrySelection,
                                                             Configuration);

            this._thisIsOurOwnChange = this._forceMaskingScanning = true;
            try
            {
                NotificationEngine.Instance.Execute(updateCommand);
            }
            finally
            {
                this._thisIsOurOwnChange = this._forceMaskingScanning = false;
            }
        }

        /// <summary>
        /// Dispatches a data change to the matching ModifyData overload of the record once it is
        /// writable. The type tests run in order and the first match wins, which matters for
        /// changes implementing several interfaces. An unmatched kind throws NotSupportedException,
        /// and the finally block still clears the own-change flag.
        /// </summary>
        public void ModifyData(IDataChange dataChange)
        {
            if (dataChange == null)
                throw new ArgumentNullException("dataChange");

            // A record that cannot be opened (in use or write-protected) ends the call after the
            // warning dialog.
            if (!this.TryToMakeAudiogramEditable()) return;
            if (this._audiogram == null) return;

            this._thisIsOurOwnChange = true;
            try
            {
                if (dataChange is ToneDataChange)
                {
                    var toneData = dataChange as ToneDataChange;
                    // Tone changes also receive the masking assistant levels and the ambient-noise
                    // status for that tone; speech changes get the status for no tone.
                    this._audiogram.ModifyData(toneData, Configuration.PluginConfiguration.MaskingAssistantLevels, this.MpanlHandler.GetApplicableAmbientNoiseStatus(toneData));
                }
                else if (dataChange is ISpeechDataChange)
                {
                    var sd = dataChange as ISpeechDataChange;
                    this._audiogram.ModifyData(sd, this.MpanlHandler.GetApplicableAmbientNoiseStatus(null));
                }
                else if (dataChange is ISpeechDescriptionChange)
                {
                    var sdc = dataChange as ISpeechDescriptionChange;
                    this._audiogram.ModifyData(sdc);
                }
                else if (dataChange is SisiDataChange)
                {
                    var sisid = dataChange as SisiDataChange;
                    this._audiogram.ModifyData(sisid);
                }
                else if (dataChange is DLIDataChange)
                {
                    var dlid = dataChange as DLIDataChange;
                    this._audiogram.ModifyData(dlid);
                }
                else if (dataChange is MLDDataChange)
                {
                    var mldd = dataChange as MLDDataChange;
                    this._audiogram.ModifyData(mldd);
                }
                else if (dataChange is ABLBDataChange)
                {
                    var ablbd = dataChange as ABLBDataChange;
                    this._audiogram.ModifyData(ablbd);
                }
                else if (dataChange is ISimpleWeberChange)
                {
                    var swd = dataChange as ISimpleWeberChange;
                    this._audiogram.ModifyData(swd);
                }
                else if (dataChange is IWeberChange)
                {
                    var wd = dataChange as IWeberChange;
                    this._audiogram.ModifyData(wd);
                }
                else if (dataChange is IStengerChange)
                {
                    var sd = dataChange as IStengerChange;
                    this._audiogram.ModifyData(sd);
                }
                else if (dataChange is IAudMethodChange)
                {
                    var ad = dataChange as IAudMethodChange;
                    this._audiogram.ModifyData(ad);
                }
                else if (dataChange is IReliabilityChange)
                {
                    var rd = dataChange as IReliabilityChange;
                    this._audiogram.ModifyData(rd);
                }
                else if (dataChange is IRinneChange)
                {
                    var id = dataChange as IRinneChange;
                    this._audiogram.ModifyData(id);
                }
                else if (dataChange is IToneDecayChange)
                {
                    var td = dataChange as IToneDecayChange;
                    this._audiogram.ModifyData(td);
                }
                else if (dataChange is IAudiometricPropertiesChange)
                {
                    var ap = dataChange as IAudiometricPropertiesChange;
                    this._audiogram.ModifyData(ap);
                }
                else if (dataChange is IAudiometerSNChange)
                {
                    var snc = dataChange as IAudiometerSNChange;
                    this._audiogram.ModifyData(snc);
                }
                else if (dataChange is IAudiometricPropertiesTesterChange)
                {
                    var snc = dataChange as IAudiometricPropertiesTesterChange;
                    this._audiogram.ModifyData(snc);
                }
                else if (dataChange is IAudiometricPropertiesTestDateChange)
                {
                    var snc = dataChange as IAudiometricPropertiesTestDateChange;
                    this._audiogram.ModifyData(snc);
                }
                else if (dataChange is IAudiometricPropertiesCalibrationDateChange)
                {
                    var snc = dataChange as IAudiometricPropertiesCalibrationDateChange;
                    this._audiogram.ModifyData(snc);
                }
                else
                    throw new NotSupportedException();
            }
            finally
            {
                this._thisIsOurOwnChange = false;
            }
        }
        /// <summary>
        /// This method opens the underlying audiogram for write
        /// The return value indicates whether the audiogram could be opened for
        /// write or not. It can fail f.ex. if the device is disconnected.
        /// </summary>
        internal bool TryToMakeAudiogramEditable(bool? enableUndo = null)
        {
            OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name);
            // With no record, one is built from the device, which throws when disconnected.
            if (this._audiogram == null)
                this.ProvideAudiogram(out this._audiogram);
            if (_audiogram.CanWrite)
                return true;

            this._thisIsOurOwnChange = true;

            try
            {
                // A null argument means the default undo choice of IsUndoEnabled.
                var setUndo = enableUndo ?? IsUndoEnabled();
                _audiogram.OpenForWrite(setUndo);
            }
            catch (ActionInUseException ex)
            {
                ExceptionHandler.ShowWarningDialog(ex.Message, MessageBoxButtons.OK);
                return false;
            }
            catch (ActionWriteProtectedException ex)
            {
                ExceptionHandler.ShowWarningDialog(ex.Message, MessageBoxButtons.OK);
                return false;
            }
            finally
            {
                this._thisIsOurOwnChange = false;
            }
            return true;
        }



        void audiometer_MeasurementDataChanged(object sender, MeasurementDataChangedEventArgs e)
        {
            // Every data event first leaves a trail mark, then becomes the data change for its
            // test mode; unlisted modes are ignored.
            this.TrailMarkHandler.LeaveTrailMark(e);
            // The audiometers (413-420) report the test modes by 427's names: Tone, Speech, Dli, Ablb, Mld.
            switch (e.TestId)
            {
                case AudiometerTestMode.Speech:
                case AudiometerTestMode.SpeechAudiometry:
                    var viewMode = this.Configuration.SpeechViewOptions.SpeechViewMode;
                    // The aided condition comes from Condition1, which must have a value; the
                    // previous point comes from the speech test handler.
                    var speechData = new SpeechDataChange(e.MeasCond.Condition1.Value.AidedConditionFromTHICondition(),
                                                          MeasCondHelper.GetSide(e.MeasCond),
                                                          e.MeasCond,
                                                          e.SpeechPoint,
                                                          SpeechTestHandler.Instance.OldSpeechPoint,
                                                          e.DataModifyType,
                                                          viewMode);
                    this.ModifyData(speechData);
                    break;
                case AudiometerTestMode.Tone:
                case AudiometerTestMode.HughsonWestlake:
                case AudiometerTestMode.BoneConduction:
                case AudiometerTestMode.BekesyTracking:
                case AudiometerTestMode.Pulsed:
                case AudiometerTestMode.MLB:
                    var toneInfo = this.GetToneExtraInfo(e);
                    this.ModifyData(new ToneDataChange(e.MeasCond, e.TonePoint, e.DataModifyType, toneInfo));
                    break;
                case AudiometerTestMode.SISI:
                    this.ModifyData(new SisiDataChange(e.MeasCond, e.SisiPoint, e.DataModifyType));
                    break;
                case AudiometerTestMode.Dli:
                case AudiometerTestMode.DLT:
                    this.ModifyData(new DLIDataChange(e.MeasCond, e.DLIPoint, e.DataModifyType));
                    break;
                case AudiometerTestMode.Ablb:
                case AudiometerTestMode.ABLB:
                    this.ModifyData(new ABLBDataChange(e.MeasCond, e.TonePoint, e.DataModifyType));
                    break;
                case AudiometerTestMode.Mld:
                case AudiometerTestMode.MLD:
                    this.ModifyData(new MLDDataChange(e.MeasCond, e.MldPoint, e.DataModifyType));
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Only added tone or pulsed points get extra info; other changes get null. In manual entry
        /// the entry type is copied, and ERA entries also carry the ERA type, the selection and the
        /// conversion table; from a device the type is Other.
        /// </summary>
        private ToneExtraInfo GetToneExtraInfo(MeasurementDataChangedEventArgs e)
        {
            ToneExtraInfo info = null;
            if (e.DataModifyType == DataModifyType.AddToneAudiogram || e.DataModifyType == DataModifyType.AddPulsedAudiogram)
            {
                info = new ToneExtraInfo();
                if (this.Configuration.GeneralMeasurementSettings.ManualEntry)
                {
                    info.ManualEntryType = this.Configuration.GeneralMeasurementSettings.ManualEntryType;
                    if (this.Configuration.GeneralMeasurementSettings.ManualEntryType == ManualEntryType.ERA)
                    {
                        info.EraType = this.Configuration.GeneralMeasurementSettings.EraType;
                        info.ERAConversionSelection = this.Configuration.ToneMeasurementSettings.ERAConversionSelection;
                        info.EraConversionTable = this.GetSelectedConversionTable();
                    }
                }
                else
                    info.ManualEntryType = ManualEntryType.Other;
            }
            return info;
        }

        private ERAConversionTable GetSelectedConversionTable()
        {
            // The table is looked up by the tone settings' ERA conversion selection and the
            // general ERA type.
            return this.Configuration.PluginConfiguration.ERAConversion[
                                this.Configuration.ToneMeasurementSettings.ERAConversionSelection,
                                 this.Configuration.GeneralMeasurementSettings.EraType];
        }

        /// <summary>
        /// Special helper method to make sure the nothing is attempted on the instance after the plugin has been disposed.
        /// </summary>
        private void LazyDisconnect()
        {
            OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name);
            // The connected check runs when the deferred call executes, not when it is queued.
            Synchronizer.GetInstance().LazyCall(data =>
                {
                    if (_audiometer.Connected)
                        _audiometer.Disconnect();
                });
        }

        /// <summary>
        /// Non-editable records are refused with a warning. Otherwise the current record ends
        /// editing if open, the new one is marked not writable and opened for write, and then
        /// Audiogram, as it stands at that point, ends editing too.
        /// </summary>
        public void LoadAudioMeasurement(IAudioMeasurement newAudiogram)
        {
            var importedAudiogram = OdsTrace.Instance.CastWithErrorLog<AudioMeasurement>(newAudiogram);
            if (importedAudiogram.Editable)
            {
                OdsTrace.Instance.WriteInfo("LoadAudioMeasurement Audiogram = newAudiogram");
                if (Audiogram.CanWrite)
                {
                    Audiogram.EndEditing(true);
                }
                importedAudiogram.CanWrite = false;
                importedAudiogram.OpenForWrite(IsUndoEnabled());
                Audiogram.EndEditing(true);
            }
            else
            {
                OdsTrace.Instance.WriteWarning("Aud.Logic.Service.LoadAudioMeasurement says: The new audiogram is not editable. I'm out of here.");
            }
        }

        public bool IsActiveTMLicensed
        {
            get
            {
                // True when no modality is active.
                if (this.ActiveTestModality == null)
                {
                    return true;
                }
                return this.IsTMLicensed(this.ActiveTestModality.TestModality);
            }
        }

        /// <summary>
        /// Listed modalities need their feature, and a null answer from the license control means
        /// not licensed; all other modalities are licensed.
        /// </summary>
        public bool IsTMLicensed(TM testModality)
        {
            switch (testModality)
            {
                case TM.BekesyTracking:
                    return FeatureLicenseCntrl.IsFeatureEnabled(ControledFeatures.TestModalityBekesyTracking) ?? false;
                case TM.Sisi:
                    return FeatureLicenseCntrl.IsFeatureEnabled(ControledFeatures.TestModalityModifiedSISI) ?? false;
                case TM.Dli:
                    return FeatureLicenseCntrl.IsFeatureEnabled(ControledFeatures.TestModalityDLI) ?? false;
                case TM.MLB:
                    return FeatureLicenseCntrl.IsFeatureEnabled(ControledFeatures.TestModalityMLB) ?? false;
                case TM.MLD:
                    return FeatureLicenseCntrl.IsFeatureEnabled(ControledFeatures.TestModalityMLD) ?? false;
                case TM.ABLB:
                    return FeatureLicenseCntrl.IsFeatureEnabled(ControledFeatures.TestModalityABLB) ?? false;
                case TM.NarrowBandNoise:
                    return FeatureLicenseCntrl.IsFeatureEnabled(ControledFeatures.TestModalityNBN) ?? false;
                case TM.FreeFieldAudiogram:
                    return FeatureLicenseCntrl.IsFeatureEnabled(ControledFeatures.TestModalityFreeFieldAudiogram) ?? false;
                case TM.FreeFieldDualSpeech:
                    return FeatureLicenseCntrl.IsFeatureEnabled(ControledFeatures.TestModalityFreeFieldDualSpeech) ?? false;
                case TM.FreeFieldSpeech:
                    return FeatureLicenseCntrl.IsFeatureEnabled(ControledFeatures.TestModalityFreeFieldSpeech) ?? false;
                case TM.MPANL:
                    return FeatureLicenseCntrl.IsFeatureEnabled(ControledFeatures.MPANLTestSupport) ?? false;
                default:
                    return true;
            }
        }
        public iFeatureLicenseControl FeatureLicenseCntrl
        {
            get
            {
                return FeatureLicenseControl.Instance;
            }

        }

        public string GetDeviceName(ControledFeatures feature)
        {
            // Returns "Manual" instead of the device name when the feature is off or unknown.
            return (this.FeatureLicenseCntrl.IsFeatureEnabled(feature) ?? false) ? this.DeviceName : "Manual";
        }
        public string DeviceName
        {
            get
            {
                return Audiometer.DeviceInfo.MakeModel.GetRealDeviceName();
            }
        }

        /// <summary>
        /// Evaluates the current audiogram against the requirements the kernel hands over when a
        /// session is saved (the plug-in's RequirementInfo node of the required measurements
        /// configuration). The kernel sets the header text and the comment flag itself.
        /// </summary>
        public EvaluationResult EvaluateMeasurements(System.Xml.XmlNode requirements)
        {
            AudDataRequirements audDataRequirements = null;
            if (requirements != null)
            {
                // Read as GetAudDataRequirements reads the configured block: the node's XML
                // deserialized into a new AudDataRequirements.
                var serializer = new XmlSerializer(typeof(AudDataRequirements));
                audDataRequirements = serializer.Deserialize(new StringReader(requirements.OuterXml)) as AudDataRequirements;
            }

            CommonPluginConfiguration commonRequirements = RmeService.GetCommonEvaluationPluginConfiguration() ?? new CommonPluginConfiguration();
            EvaluationResult result = RmeService.EvaluateMeasurements(audDataRequirements, Audiogram, commonRequirements, Configuration.PluginConfiguration.MaskingAssistantLevels);
            if (audDataRequirements != null)
            {
                // The evaluation fills the results only; the kernel decides on AllRequirementsMet.
                // As the tone evaluation rules: met when every category on both ears is accepted
                // and no usage limit is exceeded.
                var toneResults = ((BriteMex.Plugin.Aud.RequiredMeasurements.Interface.AudDataRequirementsResult)result.EvaluationData).ToneResults;
                // All over an empty result set is true, so an evaluation with no tone results
                // counts as met.
                result.AllRequirementsMet = toneResults.Values.All(r => ToneRequirementsMet(r));
            }
            return result;
        }

        /// <summary>
        /// Each of AC, BC, MCL and UCL must be Accepted with neither its manual-entry nor its
        /// CntDntNr usage limit exceeded.
        /// </summary>
        private static bool ToneRequirementsMet(BriteMex.Plugin.Aud.RequiredMeasurements.Interface.IToneDataRequirementsResult r)
        {
            const BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.RequirementStatus accepted = BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums.RequirementStatus.Accepted;
            return r.AcRequirementsStatus == accepted && !r.AcManualEntryUsageExceeded && !r.AcCntDntNrUsageExceeded &&
                   r.BcRequirementsStatus == accepted && !r.BcManualEntryUsageExceeded && !r.BcCntDntNrUsageExceeded &&
                   r.MclRequirementsStatus == accepted && !r.MclManualEntryUsageExceeded && !r.MclCntDntNrUsageExceeded &&
                   r.UclRequirementsStatus == accepted && !r.UclManualEntryUsageExceeded && !r.UclCntDntNrUsageExceeded;
        }

        public string DeviceNameForOldenburg
        {
            get
            {
                return Audiometer.DeviceInfo.MakeModel.GetDeviceNameForOldenburg();
            }
        }

        public IBekesyTestHandler BekesyTestHandler
        {
            get
            {
                return Logic.BekesyTestHandler.Instance;
            }
        }

        /// <summary>
        /// Accepts format 100 and 200 actions and wraps the converted record in an action of format
        /// 200; other formats give null.
        /// </summary>
        public IAction FromNoah(NoahAction noahMeasurementData)
        {
            OdsTrace.Instance.WriteVerbose("Service.FromNoah says hello");
            if (noahMeasurementData == null)
                throw new ArgumentNullException("noahMeasurementData");
            if (IsAud200(noahMeasurementData.ActionData) || IsAud100(noahMeasurementData.ActionData))
            {
                var safData = AudioMeasurement.FromNoah(noahMeasurementData);
                OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name + " says: Returning a new Action");
                return new Action(noahMeasurementData.ActionData, safData, 200);
            }
            OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name + " says: Returning null");
            return null;
        }


        /// <summary>
        /// Only format-200 actions convert, and others give null. Format and extension in the
        /// cloned metadata are taken from the record only when it belongs to this module.
        /// </summary>
        public NoahAction ToNoah(IAction action)
        {
            OdsTrace.Instance.WriteVerbose(MethodInfo.GetCurrentMethod().Name);
            if (action == null)
                throw new ArgumentNullException("action");
            if (IsAud200(action.ActionData))
            {
                object data;
                object privateData;
                var safData = AudioMeasurement.FromIPluginMeasurementData(action.MeasurementData);
                AudioMeasurement.ToNoah(safData, out data, out privateData);
                var actionData = (ActionData)action.ActionData.Clone();
                if (actionData.ModuleId == AudioMeasurement.ModuleId)
                {
                    actionData.Format = safData.Format;
                    actionData.FormatExt = safData.FormatExt;
                }
                return new NoahAction(actionData, data, privateData);
            }
            return null;
        }

        public double? CalculatePta(IToneAudiogram toneAudiogram, TToneAvg value1, TToneAvg value2)
        {
            return PtaCalculation.Calculate(toneAudiogram, value1, value2);
        }

        /// <summary>
        /// The out value is set to null first and then filled by PtaCalculation.
        /// </summary>
        public double? CalculatePtaFletcher(IToneAudiogram toneAudiogram, out Dictionary<TToneAvgFrequencies, short> frequenciesUsedForCalculation)
        {
            frequenciesUsedForCalculation = null;
            return PtaCalculation.CalculatePtaFletcher(toneAudiogram, out frequenciesUsedForCalculation);
        }

        /// <summary>
        /// Picks the first tone audiogram on the current ear's outputs (right or insert; left or
        /// left IEC) and averages it by the configured method. The ear is read from Instance, not
        /// from this object. No ear, no matching audiogram, or no average gives null.
        /// </summary>
        public int? CalculatePta()
        {
            IToneAudiogram toneAudiogramResult = null;

            if (Instance.Ear == EarStates.Right)
                toneAudiogramResult = ToneAudiograms.FirstOrDefault(t => t.MeasCond.SignalOutput1 == TSignalOutput.Right || t.MeasCond.SignalOutput1 == TSignalOutput.Insert);


            if (Instance.Ear == EarStates.Left)
                toneAudiogramResult = ToneAudiograms.FirstOrDefault(t => t.MeasCond.SignalOutput1 == TSignalOutput.Left || t.MeasCond.SignalOutput1 == TSignalOutput.Left_IEC);

            if (toneAudiogramResult == null)
                return null;

            var frequenciesUsed = default(Dictionary<TToneAvgFrequencies, short>);

            var average = GeneralViewOptions.Instance.PTAMethod == PtaMethod.Fletcher
                ? CalculatePtaFletcher(toneAudiogramResult, out frequenciesUsed)
                : CalculatePta(toneAudiogramResult,
                                        Configuration.GeneralViewOptions.ToneAverageCalculationValues1AC,
                                        Configuration.GeneralViewOptions.ToneAverageCalculationValues2AC);

            // The average is rounded to a multiple of 10 with halves away from zero: 23 gives 2.3,
            // then 2, then 20; 25 gives 2.5, then 3, then 30.
            var result = average / 10;

            if (result == null) return null;
            return (int)(Math.Round(result.Value, MidpointRounding.AwayFromZero) * 10);
        }

        public int CalculateCptAma(IToneAudiogram toneAudiogram)
        {
            return BriteMex.Plugin.Aud.Logic.CptAmaCalculation.Calculate(toneAudiogram);
        }

        public int CalculateSII(IToneAudiogram toneAudiogram)
        {
            return BriteMex.Plugin.Aud.Logic.SiiCalculation.Calculate(toneAudiogram);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the Service and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            OdsTrace.Instance.WriteInfo("Disposing Service - BEGIN");
            // Recorded before any teardown, so device-detection callbacks arriving during disposal
            // stop queueing work.
            this._disposing = disposing;
            if (disposing)
            {
                if (Logic.BekesyTestHandler.IsInitialized && this.BekesyTestHandler.IsTestRunning)
                {
                    this.BekesyTestHandler.AbortTest();
                }
                if (this._audiogram != null)
                {
                    this._audiogram = null;
                }
                if (this._audiometer != null)
                {
                    this._audiometer.MeasurementDataChanged -= audiometer_MeasurementDataChanged;
                    this._audiometer.ClientChanged -= this._audiometer_ClientChanged;
                    this._audiometer.BeforeConnect -= _audiometer_BeforeConnect;
                    this._audiometer.MeasurementSettingsChanged -= _audiometer_MeasurementSettingsChanged;
                    this._audiometer.PatientResponse -= _audiometer_PatientResponse;
                    this._audiometer.DeviceDetectedEvent -= Audiometer_DeviceDetectedEvent;
                    OdsTrace.Instance.WriteInfo("Disposing Service - Dispose audiometer BEGIN");
                    this._audiometer.Dispose();
                    OdsTrace.Instance.WriteInfo("Disposing Service - Dispose audiometer END");
                    this._audiometer = null;
                }
                if (this._acp != null)
                {
                    this._acp.KeyEvent -= acp_KeyEvent;
                    this._acp.EncoderEvent -= acp_EncoderEvent;
                    this._acp = null;
                }
                if (_mpanlHandler != null)
                {
                    _mpanlHandler.Dispose();
                    _mpanlHandler = null;
                }
                this._activeTestModality = null;

                this._wrClientList = null;

                if (this.Configuration != null)
                {
                    this.Configuration.PluginConfiguration.IdentifiedOptionChanged -= this.PluginConfiguration_IdentifiedOptionChanged;
                    this.Configuration.PluginConfiguration.IdentifiedOptionChanged -= this.PluginConfiguration_IdentifiedOptionChanged;
                    this.Configuration.GeneralMeasurementSettings.IdentifiedOptionChanged -= this.GeneralMeasurementSettings_IdentifiedOptionChanged;
                    this.Configuration.GeneralViewOptions.IdentifiedOptionChanged -= GeneralViewOptions_IdentifiedOptionsChanged;
                }

                if (this._config2Device != null)
                {
                    this._config2Device.CommandRequest -= this.config2Device_CommandRequest;

                    this._config2Device.Dispose();
                    this._config2Device = null;
                }

                GetExternalData.Owner = null;
                if (this._acpHandler != null)
                {
                    this._acpHandler.CommandRequest -= _acpHandler_CommandRequest;
                    this._acpHandler.SpeechPlayerRequest -= _acpHandler_PlayerRequest;
                    this._acpHandler = null;
                }
                FunctionLicense.LicensingChanged -= FunctionLicense_LicensingChanged;
            }
            base.Dispose(disposing);
            OdsTrace.Instance.WriteInfo("Disposing Service - END");
        }

        /// <summary>
        /// Null until the first successful license build, so the first UpdateLicense call always
        /// rebuilds.
        /// </summary>
        private Audiometers? _prevAudiometer = null;

        /// <summary>
        /// Checks to see if the client-name in the audiometer is either matching, or not set
        /// </summary>
        public bool ClientMismatch
        {
            get
            {
                // _audiometer is read directly, so the device must already have been created
                // through Audiometer.
                var clientInDevice = this._audiometer.Client;

                // In this case, the audiometer doesn't know who's running a test
                if (String.IsNullOrEmpty(clientInDevice.FirstName) && String.IsNullOrEmpty(clientInDevice.LastName)) return false;

                // This is yet another special case, in some modules client selection is optional
                if (String.IsNullOrEmpty(this.Actors.Client.Id)) return false;

                // The audiometer knows who she's working for, and that client-ID differ from the one we're working for
                return String.CompareOrdinal(this._audiometer.CurrentClientID, this.Actors.Client.Id) != 0;
            }

        }

        string IFlowProvider.FlowDefinition
        {
            get
            {
                // Returns the configured automated-test flow key when the resolved loader offers a
                // flow with that key, otherwise null; no loader also gives null.
                var loader = DiContainerClass.Instance.TryResolve<ValdaVan.Modules.Common.JalvetroStateMachine.Interface.IFlowLoader>();
                if (loader == null) return null;
                return (from x in loader.GetFlows() where x.Key == this.Configuration.GeneralMeasurementSettings.AutomatedTestGeneralConfiguration.AutomatedTestConfig select x.Key).FirstOrDefault();
            }
        }

        IAudioMeasurement IAudiogramProvider.Audiogram
        {
            get { return this.Audiogram; }
        }

        public void LoadFromXml(string xmlPath, string version)
        {
            // One version string selects the external get-data tool; every other value parses the
            // file here.
            if (version == "1.0.0.2")
                GetExternalAudiogramData(xmlPath);
            else
                FromLinkXml(xmlPath);
        }

        #region Pta and Sii
        /// <summary>
        /// Finds, among unmasked audiograms with an unaided, unknown or test-group condition, the
        /// left and right air-conduction and bone-conduction ones; for each, the last match in the
        /// list is used. Each one found is averaged by the requested method with the AC or BC
        /// settings, and SII is computed for air conduction only.
        /// </summary>
        public PtaInfo UpdatePtaAndSii(out int siiLeft, out int siiRight, out IPtaDetails ptaDetails, bool useFletcher = false)
        {
            double? newPtaLeft = null;
            double? newPtaRight = null;
            double? newBcPtaLeft = null;
            double? newBcPtaRight = null;
            // -32767 marks an SII that was not computed for that ear.
            siiLeft = -32767;
            siiRight = -32767;
            ptaDetails = null;

            // With no tone data the four averages are null, and ptaDetails stays null.
            if (this.Audiogram == null || this.Audiogram.Tone == null || this.Audiogram.Tone.Audiograms == null)
                return new PtaInfo(newPtaLeft, newPtaRight, newBcPtaLeft, newBcPtaRight);

            IToneAudiogram originalAcToneAudiogramLeft = null;
            IToneAudiogram originalAcToneAudiogramRight = null;
            IToneAudiogram originalBcToneAudiogramLeft = null;
            IToneAudiogram originalBcToneAudiogramRight = null;

            ptaDetails = new PtaDetails();

            foreach (var audiogram in this.ToneAudiograms)
            {
                // Only against air-into eartelephones. 
                if ((audiogram.MeasCond.SignalOutput1 == TSignalOutput.Left || audiogram.MeasCond.SignalOutput1 == TSignalOutput.Left_IEC))
                {
                    if (audiogram.MeasCond.ToneMeasurementType == ToneMeasurementType.NoMask
                        && MatchPtaSiiCondition(audiogram.MeasCond.Condition1))
                    {
                        originalAcToneAudiogramLeft = audiogram;
                    }
                }

                // The right side also accepts the insert output.
                if ((audiogram.MeasCond.SignalOutput1 == TSignalOutput.Right || audiogram.MeasCond.SignalOutput1 == TSignalOutput.Insert))
                {
                    if (audiogram.MeasCond.ToneMeasurementType == ToneMeasurementType.NoMask
                        && MatchPtaSiiCondition(audiogram.MeasCond.Condition1))
                    {
                        originalAcToneAudiogramRight = audiogram;
                    }
                }

                if (audiogram.MeasCond.SignalOutput1 == TSignalOutput.Bone_Left_Mastoid && audiogram.MeasCond.ToneMeasurementType == ToneMeasurementType.NoMask
                    && MatchPtaSiiCondition(audiogram.MeasCond.Condition1))
                {
                    originalBcToneAudiogramLeft = audiogram;
                }

                if (audiogram.MeasCond.SignalOutput1 == TSignalOutput.Bone_Right_Mastoid && audiogram.MeasCond.ToneMeasurementType == ToneMeasurementType.NoMask
                    && MatchPtaSiiCondition(audiogram.MeasCond.Condition1))
                {
                    originalBcToneAudiogramRight = audiogram;
                }
            }
            // One dictionary variable is reused; each side stores it right after its own Fletcher
            // call.
            Dictionary<TToneAvgFrequencies, short> frequenciesUsed = null;
            if (originalAcToneAudiogramLeft != null)
            {
                newPtaLeft = useFletcher
                    ? CalculatePtaFletcher(originalAcToneAudiogramLeft, out frequenciesUsed)
                    : CalculatePta(originalAcToneAudiogramLeft,
                                             Configuration.GeneralViewOptions.ToneAverageCalculationValues1AC,
                                             Configuration.GeneralViewOptions.ToneAverageCalculationValues2AC);
                if (useFletcher)
                    ptaDetails.LeftAcPtaCalcFrequency = frequenciesUsed;
                siiLeft = this.CalculateSII(originalAcToneAudiogramLeft);

            }
            if (originalAcToneAudiogramRight != null)
            {

                newPtaRight = useFletcher
                                  ? CalculatePtaFletcher(originalAcToneAudiogramRight, out frequenciesUsed)
                                  : CalculatePta(originalAcToneAudiogramRight,
                                             Configuration.GeneralViewOptions.ToneAverageCalculationValues1AC,
                                             Configuration.GeneralViewOptions.ToneAverageCalculationValues2AC);
                if (useFletcher)
                    ptaDetails.RightAcPtaCalcFrequency = frequenciesUsed;
                siiRight = CalculateSII(originalAcToneAudiogramRight);

            }
            if (originalBcToneAudiogramLeft != null)
            {
                newBcPtaLeft = useFletcher ?
                                 CalculatePtaFletcher(originalBcToneAudiogramLeft, out frequenciesUsed) :
                                 CalculatePta(originalBcToneAudiogramLeft,
                                             Configuration.GeneralViewOptions.ToneAverageCalculationValues1BC,
                                             Configuration.GeneralViewOptions.ToneAverageCalculationValues2BC);
                if (useFletcher)
                    ptaDetails.LeftBcPtaCalcFrequency = frequenciesUsed;
            }

            if (originalBcToneAudiogramRight != null)
            {
                newBcPtaRight = useFletcher ?
                                 CalculatePtaFletcher(originalBcToneAudiogramRight, out frequenciesUsed) :
                                 CalculatePta(originalBcToneAudiogramRight,
                                             Configuration.GeneralViewOptions.ToneAverageCalculationValues1BC,
                                             Configuration.GeneralViewOptions.ToneAverageCalculationValues2BC);
                if (useFletcher)
                    ptaDetails.RightBcPtaCalcFrequency = frequenciesUsed;
            }

            ptaDetails.CalculatedPta = new PtaInfo(newPtaLeft, newPtaRight, newBcPtaLeft, newBcPtaRight);
            // The details go to RmeService before the averages are returned.
            this.RmeService.SetPtaDetails(ptaDetails);
            return ptaDetails.CalculatedPta;
        }

        /// <summary>
        /// Aided or other conditions are left out, so only unaided-like curves feed PTA and SII.
        /// </summary>
        public bool MatchPtaSiiCondition(THICondition condition)
        {
            return condition == THICondition.Unaided || condition == THICondition.Unknown || condition == THICondition.TestGroup;
        }
        #endregion

        /// <summary>
        /// Maps the five speech types named here, with Srt_70 mapping to the speech-in-noise SRT;
        /// any other value gives Undefined.
        /// </summary>
        internal static BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType Convert(SpeechMeasType measType)
        {
            switch (measType)
            {
                case SpeechMeasType.Srt:
                    return BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.SRT;
                case SpeechMeasType.Mcl:
                    return BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.MCL;
                case SpeechMeasType.Wrs:
                    return BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.WRS;
                case SpeechMeasType.Uc:
                    return BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.UC;
                case SpeechMeasType.Srt_70:
                    return BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.SpeechInNoise_SRT;
                default:
                    return BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType.Undefined;
            }
        }
    }
}
