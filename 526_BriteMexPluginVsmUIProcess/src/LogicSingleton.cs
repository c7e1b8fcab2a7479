/*
 * Keeps one lazily created VsmServiceInterface for the whole UI process and relays between it and
 * the forms. The ServiceInterface getter builds the service on first use and attaches handlers to
 * its runtime-state, configuration, warning and notification events. Those handlers re-raise what
 * they receive as this class's static events or turn it into dialogs. UI code drives the service
 * through calls such as SetActiveTestModality, SetActiveEar and SetControlPanelConnectionState,
 * which write into RuntimeState. MinimizeForm records whether the form is minimized and which
 * window is shown, and the dialog helpers use that to pick the dialog owner. Dispose detaches the
 * handlers and drops the service, so the next access to ServiceInterface builds and wires a new
 * one.
 */
using BriteMex.Diagnostics;
using BriteMex.Plugin;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceControlTypes;
using BriteMex.Plugin.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Vsm.VsmTypes;
using BriteMex.SoundUtility;
using BriteMex.Utility;
using System;
using System.Windows.Forms;

using WarningEventArgs = BriteMex.Plugin.Shared.Vsm.Types.WarningEventArgs;
using WarningEventHandler = BriteMex.Plugin.Shared.Vsm.Types.WarningEventHandler;

namespace BriteMex.Plugin.Vsm.UI.Process
{
    public static class LogicSingleton
    {
        #region --- INTERFACE EVENTS ---

        /// <summary>
        /// Raised by RuntimeState_EarSelectionChanged with the original sender and a new argument
        /// object carrying the same EarSelection.
        /// </summary>
        public static event EarSelectionEventHandler EarSelectionChanged;
        public static event ConnectionStatesEventHandler RequestConnectionStateChangeEvent;
        public static event BoolEventHandler MinimizeFormEvent;
        /// <summary>
        /// Raised by RuntimeState_TestModalityChanged with the modality being left, before
        /// AddEventListeners is raised for the modality being entered.
        /// </summary>
        public static event TestModalityEventHandler RemoveAllEventListeners;
        public static event EventHandler RequestSaveMeasurementEvent;
        public static event TestModalityEventHandler AddEventListeners;        
        public static event TestModalityEventHandler TestModalityLoaded;        
        /// <summary>
        /// Carries notifications that the service sends, the reconfigure request and the
        /// IsStandalone query, always with a null sender. For the query, a subscriber must fill in
        /// the notification's Value before returning.
        /// </summary>
        public static event NotificationEventHandler Notification;

        #endregion

        #region --- PRIVATE FIELDS ---

        /// <summary>
        /// Starts true. Reset and the service's ClientChanged event set it back to true, and only
        /// the ClientChanged property setter can clear it.
        /// </summary>
        private static bool clientChanged = true;
        private const bool initialClientChanged = true;
        /// <summary>
        /// This flag and shownWindow are written together by MinimizeForm. The dialog helpers use
        /// them so that, while minimized, a dialog is owned by the remembered window.
        /// </summary>
        private static bool minimized = false;
        private static IWin32Window shownWindow = null;
        /// <summary>
        /// Static and never cleared, not even by Reset or Dispose, so the default-sound-card
        /// warning appears at most once per process.
        /// </summary>
        private static bool defaultSoundcardSelectedWarningShown = false;
        /// <summary>
        /// Cache for IsStandalone; null means the global value has not been fetched yet.
        /// </summary>
        private static bool? isStandalone = null;
        private static bool previousMacroStepSucceeded = true;
        private static bool macroPlayerFailed = false;
        private static Guid defaultSoundCardSelectionWarningId = new Guid("EC441F59-022C-4d47-9595-2FA4D80EB53F");
        /// <summary>
        /// Last modality reported to RuntimeState_TestModalityChanged, used to raise
        /// RemoveAllEventListeners for the modality being left. SetActiveTestModality also writes
        /// it just before it changes the modality.
        /// </summary>
        private static TestModality? oldTestModality = null;
        private static bool controlPanelAutoConnect = true;
        private delegate void service_WarningDelegate(object sender, WarningEventArgs e);
        /// <summary>
        /// Null until ServiceInterface is first read, and null again after Dispose.
        /// </summary>
        private static VsmServiceInterface service;

        #endregion

        #region --- PUBLIC METHODS ---

        /// <summary>
        /// Does nothing if no one subscribes to Notification.
        /// </summary>
        public static void RequestConfigurationWizard()
        {
            if (Notification != null)
            {
                Notification(null, new NotificationEventArgs(new ReconfigureNotification()));                                
            }
        }

        /// <summary>
        /// Marks the client as changed, so the next read of ClientChanged returns true.
        /// </summary>
        public static void Reset()
        {
            clientChanged = true;
        }

        #endregion


        #region --- PUBLIC PROPERTIES ---



        /// <summary>
        /// The handlers are attached only in the branch that creates the service, so reading this
        /// property many times never attaches them twice.
        /// </summary>
        public static VsmServiceInterface ServiceInterface
        {
            get
            {
                if (service == null)
                {
                    service = new VsmServiceInterface();

                    service.RuntimeState.EarSelectionChanged += RuntimeState_EarSelectionChanged;

                    service.RuntimeState.TestModalityChanged += new TestModalityEventHandler(RuntimeState_TestModalityChanged);
                    service.Configuration.PersistedConfiguration.SingleSpeakerChanged += new EventHandler<Plugin.EventArgs<bool>>(PersistedConfiguration_SingleSpeakerChanged);
                    service.Configuration.HisMeasurementSettings.OutputDestinationChanged += new Plugin.Vsm.Data.Configuration.CommonMeasurement.OutputDestinationChangedEventHandler(HisMeasurementSettings_OutputDestinationChanged);
                    service.Configuration.HlsMeasurementSettings.OutputDestinationChanged += new Plugin.Vsm.Data.Configuration.CommonMeasurement.OutputDestinationChangedEventHandler(HlsMeasurementSettings_OutputDestinationChanged);
                    service.Configuration.SpeechMappingMeasurementSettings.OutputDestinationChanged += new Plugin.Vsm.Data.Configuration.CommonMeasurement.OutputDestinationChangedEventHandler(SpeechMappingMeasurementSettings_OutputDestinationChanged);
                    // Warnings from the service are shown as dialogs, and for retry warnings the
                    // user's answer is written back into the event arguments.
                    service.WarningSync += new WarningEventHandler(service_WarningSync);
                    service.SendNotification += new NotificationEventHandler(service_SendNotification);
                    service.Configuration.VsmMeasurementSettings.ClientChanged += new EventHandler(VsmMeasurementSettings_ClientChanged);
                }

                return service;
            }
        }

        /// <summary>
        /// These three handlers pass their own modality, so a settings change only triggers a
        /// refresh when it belongs to the modality that is active.
        /// </summary>
        private static void SpeechMappingMeasurementSettings_OutputDestinationChanged(object sender, OutputDestinationEventArgs e)
        {
            RefreshEarSelection(sender, TestModality.SpeechMapping);
        }
        
        private static void HlsMeasurementSettings_OutputDestinationChanged(object sender, OutputDestinationEventArgs e)
        {
            RefreshEarSelection(sender, TestModality.Hls);
        }
        
        private static void HisMeasurementSettings_OutputDestinationChanged(object sender, OutputDestinationEventArgs e)
        {
            RefreshEarSelection(sender, TestModality.His);
        }

        /// <summary>
        /// The speaker layout affects every modality, so this refresh is not filtered by modality.
        /// </summary>
        private static void PersistedConfiguration_SingleSpeakerChanged(object sender, Plugin.EventArgs<bool> e)
        {
            RefreshEarSelection(sender);
        }

        /// <summary>
        /// Example: if the HLS output destination changes while His is the current modality, the
        /// values differ and nothing happens.
        /// </summary>
        private static void RefreshEarSelection(object sender, TestModality tm)
        {
            if (tm == service.RuntimeState.CurrentTestModality)
            {
                RefreshEarSelection(sender);
            }
        }

        /// <summary>
        /// Both overloads read the service field directly. They only run as handlers attached in
        /// ServiceInterface, so the field is set by then.
        /// </summary>
        private static void RefreshEarSelection(object sender)
        {
            service.RuntimeState.CurrentEarSelection = service.RuntimeState.CurrentEarSelection; // Notify current TestModality that earSelection could have been changed due to new SpeakerConfiguration or new measurement settings
        }
        
        public static bool ClientChanged
        {
            get
            {
                return clientChanged;
            }
            set
            { 
                clientChanged = value;
            }
        }

        private static void VsmMeasurementSettings_ClientChanged(object sender, EventArgs e)
        {
            clientChanged = true;
        }
                     
        /// <summary>
        /// Fetched once by sending a GetGlobalValueNotification for NpmEnabled through Notification
        /// and reading the Value a subscriber put in it. If that Value is not a boxed bool when the
        /// call returns, the cast throws and nothing is cached, so the next read asks again.
        /// </summary>
        public static bool IsStandalone
        {
            get
            {
                if (!isStandalone.HasValue)
                {
                    GetGlobalValueNotification notification = new GetGlobalValueNotification(GlobalValue.NpmEnabled);
                    service_SendNotification(null, new NotificationEventArgs(notification));
                    isStandalone = (bool)notification.Value;
                }

                return isStandalone.Value;
            }
        }

        /// <summary>
        /// Also called directly by IsStandalone. The original sender is replaced by null before the
        /// event is raised.
        /// </summary>
        private static void service_SendNotification(object sender, NotificationEventArgs e)
        {
            if (Notification != null)
            {
                Notification(null, e);
            }
        }

        public static string GetHelpFileNameAndPath()
        {
            return HelpNamespaceProvider.HelpNamespace;
        }

        /// <summary>
        /// Goes through the property, so the service is created first if needed.
        /// </summary>
        public static void SupplySyncObject()
        {
            ServiceInterface.SupplySyncObject();
        }

        /// <summary>
        /// A null value maps to TestModality.None. Any other value must implement ITestModalityId,
        /// or the cast throws.
        /// </summary>
        public static void SetActiveTestModality(ITestModality value)
        {
            TestModality newTestModality = value != null ? (TestModality)((ITestModalityId)value).TestModalityId : TestModality.None;

            // The outgoing modality is stored before the new one is written, so that when the
            // change is reported RuntimeState_TestModalityChanged removes listeners for the
            // modality being left.
            oldTestModality = ServiceInterface.RuntimeState.CurrentTestModality;

            ServiceInterface.RuntimeState.CurrentTestModality = newTestModality;

            // Retrieve the currently selected devices and, if connected, ensure that connectToAudiometer also connects the correct devices.
            if (ControlPanelConnectionState == ConnectionStates.Connected)
            {
                // Only His and Hls reconnect devices. Because a null value yields None, the cast
                // to ITestModalityUI below is never reached with null.
                if ((newTestModality == TestModality.His) || (newTestModality == TestModality.Hls))
                {
                    ServiceInterface.ConnectSoundDevices(Plugin.Shared.Vsm.Data.StateStore.ConnectAction.ConnectToAudiometer, ((ITestModalityUI)value).FormView);
                }
            }
        }

        /// <summary>
        /// The window and flag are stored only when someone subscribes to MinimizeFormEvent.
        /// Without a subscriber, the dialog helpers keep using the previous values.
        /// </summary>
        public static void MinimizeForm(bool minimized, IWin32Window shownWindow)
        {
            if (MinimizeFormEvent != null)
            {
                LogicSingleton.shownWindow = shownWindow;
                LogicSingleton.minimized = minimized;
                MinimizeFormEvent(null, new BoolEventArgs(minimized));
            }
        }

        /// <summary>
        /// The setter writes RuntimeState directly. Unlike SetActiveTestModality, it neither
        /// records oldTestModality nor reconnects sound devices.
        /// </summary>
        public static TestModality ActiveTestmodality
        {
            get
            {
                return ServiceInterface.RuntimeState.CurrentTestModality;
            }
            set
            {
                ServiceInterface.RuntimeState.CurrentTestModality = value;
            }
        }

        public static bool PreviousMacroStepSucceeded
        {
            get
            {
                return previousMacroStepSucceeded;
            }
            set
            {
                previousMacroStepSucceeded = value;
            }
        }

        public static bool MacroPlayerFailed
        {
            get
            {
                return macroPlayerFailed;
            }
            set
            {
                macroPlayerFailed = value;
            }
        }

        /// <summary>
        /// Only asks subscribers for the change. The state itself is recorded by
        /// SetControlPanelConnectionState.
        /// </summary>
        public static void RequestConnectionStateChange(ConnectionStates newState )
        {
            if (RequestConnectionStateChangeEvent!=null)
            {
                RequestConnectionStateChangeEvent(null, new ConnectionStatesEventArgs(newState));
            }
        }

        public static void SetActiveEar(EarStates ear)
        {
            ServiceInterface.RuntimeState.CurrentEarSelection = ear;
        }
        
        public static EarStates GetActiveEar()
        {
            return ServiceInterface.RuntimeState.CurrentEarSelection;
        }

        /// <summary>
        /// Forwards with a new argument object rather than passing the service's own.
        /// </summary>
        private static void RuntimeState_EarSelectionChanged(object sender, EarSelectionEventArgs e)
        {
            if (EarSelectionChanged!=null)
            {
                EarSelectionChanged(sender, new EarSelectionEventArgs(e.EarSelection));
            }
        }

        /// <summary>
        /// Reads the service field directly, so ServiceInterface must have been read before this is
        /// called. Any state other than Connected or Disconnected skips device handling and is only
        /// recorded.
        /// </summary>
        public static void SetControlPanelConnectionState(ConnectionStates state, IWin32Window currentWindow)
        {
            if (state == ConnectionStates.Connected)
            {
                try
                {                   
                    // A major OS version above 5 means Windows NT 6 or later. On those systems,
                    // selecting any Aurical or Dragonfly device moves the default sound card away
                    // from the audiometer before connecting.
                    if (Environment.OSVersion.Version.Major > 5 && service.Configuration.PersistedConfiguration.Devices != null)
                    {
                        if (service.Configuration.PersistedConfiguration.Devices.IsAnyAuricalAudDeviceSelected() || service.Configuration.PersistedConfiguration.Devices.IsAnyDragonflyDeviceSelected())
                        {
                            SoundcardHandler.SwitchDefaultSoundcardFromAudiometerToSilent();
                        }
                    }

                    // Warns when the speaker or headphone device is the default render device, and
                    // only once because the flag is then set. Any exception in this block,
                    // including one from a null Devices, skips the connect call below and is
                    // absorbed by the catch.
                    if (defaultSoundcardSelectedWarningShown == false && service.Configuration.PersistedConfiguration.Devices.SpeakerDevice != null && service.Configuration.PersistedConfiguration.Devices.HeadphoneDevice != null)
                    {
                        if (DSDev.IsDeviceDefaultRender(service.Configuration.PersistedConfiguration.Devices.SpeakerDevice.FriendlyName) ||
                            DSDev.IsDeviceDefaultRender(service.Configuration.PersistedConfiguration.Devices.HeadphoneDevice.FriendlyName))
                        {
                            ShowWarningDialog(defaultSoundCardSelectionWarningId, OdsResourceManager.Instance.GetString("strDefaultSoundCardSelected"));
                            defaultSoundcardSelectedWarningShown = true;
                        }
                    }

                    service.ConnectSoundDevices(Plugin.Shared.Vsm.Data.StateStore.ConnectAction.ConnectToAudiometer, currentWindow);
                }
                catch 
                {
                    // If connecting fails the remote control will not produce any output, but when connecting from inside VSM the 
                    // reason for this will already have been displayed as an exception, so no need to do it again here. 
                    // Also, we should not allow a failed connection to interrupt the connection path as a whole.
                    // The state change is performed regardless at the bottom of this function (unless something halts the 
                    // whole program, which would have been caught by an earlier try/catch), so we know that
                    // all other subscribers would rather get the state change done.
                }
            }
            else if (state == ConnectionStates.Disconnected)
            {
                // Not wrapped in a try, so an exception here propagates and the state below is not
                // recorded.
                service.ConnectSoundDevices(Plugin.Shared.Vsm.Data.StateStore.ConnectAction.Disconnect, currentWindow);
            }


            // Recording the state last means ControlPanelConnectionState already reflects the new
            // state whenever these steps complete.
            ServiceInterface.RuntimeState.ConnectionStates = state;
        }

        /// <summary>
        /// SetActiveTestModality reads this to decide whether to reconnect devices for His and Hls.
        /// </summary>
        public static ConnectionStates ControlPanelConnectionState
        {
            get { return ServiceInterface.RuntimeState.ConnectionStates; }
        }

        public static bool ControlPanelAutoConnect
        {
            get
            {
                return controlPanelAutoConnect;
            }
            set
            {
                controlPanelAutoConnect = value;
            }
        }

        /// <summary>
        /// Example: after MinimizeForm(true, w), a dialog is owned by w. After MinimizeForm(false,
        /// w), or while shownWindow is null, the overload without an owner is used.
        /// </summary>
        public static void ShowExceptionDialog(Exception e)
        {
            IWin32Window owner = null;
            if (LogicSingleton.minimized)
            {
                owner = LogicSingleton.shownWindow;
            }
            if (owner != null)
            {
                ExceptionHandler.ShowExceptionDialog(e, owner, true);
            }
            else
            {
                ExceptionHandler.ShowExceptionDialog(e, true);
            }
        }

        /// <summary>
        /// Same owner rule as ShowExceptionDialog, for warnings identified by a Guid.
        /// </summary>
        public static void ShowWarningDialog(Guid warningId, String warningText)
        {
            IWin32Window owner = null;
            if (LogicSingleton.minimized)
            {
                owner = LogicSingleton.shownWindow;
            }
            if (owner != null)
            {
                ExceptionHandler.ShowWarningDialog(warningId, warningText, owner);
            }
            else
            {
                ExceptionHandler.ShowWarningDialog(warningId, warningText);
            }
        }

        /// <summary>
        /// Same owner rule, and returns the button the user clicked.
        /// </summary>
        public static DialogResult ShowWarningDialog(String warningText, MessageBoxButtons buttons)
        {
            IWin32Window owner = null;
            if (LogicSingleton.minimized)
            {
                owner = LogicSingleton.shownWindow;
            }
            if (owner != null)
            {
                return ExceptionHandler.ShowWarningDialog(warningText, owner, buttons);
            }
            else
            {
                return ExceptionHandler.ShowWarningDialog(warningText, buttons);
            }
        }

        /// <summary>
        /// For a retry warning, e.Retry stays true only if the user picks Retry, and the service
        /// reads that answer back from the arguments. Other warnings get an OK-only dialog when
        /// WarningId is Guid.Empty, and otherwise the Guid-keyed dialog.
        /// </summary>
        private static void service_WarningSync(object sender, WarningEventArgs e)
        {                        
            if (e.Retry)
            {
                e.Retry = (DialogResult.Retry == ShowWarningDialog(e.WarningText, MessageBoxButtons.RetryCancel));
            }
            else
            {
                if (e.WarningId == Guid.Empty)
                {
                    ShowWarningDialog(e.WarningText, MessageBoxButtons.OK);
                }
                else
                {
                    ShowWarningDialog(e.WarningId, e.WarningText);
                }
            }
        }

        /// <summary>
        /// Example: switching from His to Hls raises RemoveAllEventListeners for His, then
        /// AddEventListeners for Hls, then stores Hls. Switching to None only removes listeners,
        /// and with no previous modality nothing is removed.
        /// </summary>
        private static void RuntimeState_TestModalityChanged(object sender, TestModalityEventArgs e)
        {
            if (RemoveAllEventListeners != null && oldTestModality != null)
            {
                RemoveAllEventListeners(sender, new TestModalityEventArgs((TestModality)oldTestModality));
            }

            if (AddEventListeners != null && e.CurrentTestModality != TestModality.None)
            {
                AddEventListeners(sender, new TestModalityEventArgs(e.CurrentTestModality));
            }

            oldTestModality = e.CurrentTestModality;
        }

        /// <summary>
        /// Raises the save request with a null sender and empty arguments.
        /// </summary>
        public static void RequestSaveMeasurement()
        {
            RequestSaveMeasurement(null, EventArgs.Empty);
        }

        public static void RequestSaveMeasurement(object sender, EventArgs e)
        {
            if (RequestSaveMeasurementEvent != null)
            {
                RequestSaveMeasurementEvent(sender, e);
            }
        }

        public static void SetTestModalityLoaded(TestModality testModality)
        {
            TestModalityLoaded(null, new TestModalityEventArgs(testModality));
        }

        #endregion

        #region --- DISPOSABLE IMPLEMENTATION ---
        
        /// <summary>
        /// Unsubscribing with new delegate instances works because delegates compare equal when
        /// their target and method match. Disposing and nulling the service makes the next
        /// ServiceInterface read create and wire a new instance. The cached isStandalone and the
        /// warning-shown flag are left as they are.
        /// </summary>
        public static void Dispose()
        {
            if(service!=null)
            {
                service.RuntimeState.EarSelectionChanged -= RuntimeState_EarSelectionChanged;
                service.RuntimeState.TestModalityChanged -= new TestModalityEventHandler(RuntimeState_TestModalityChanged);
                service.Configuration.PersistedConfiguration.SingleSpeakerChanged -= new EventHandler<Plugin.EventArgs<bool>>(PersistedConfiguration_SingleSpeakerChanged);
                service.Configuration.HisMeasurementSettings.OutputDestinationChanged -= new Plugin.Vsm.Data.Configuration.CommonMeasurement.OutputDestinationChangedEventHandler(HisMeasurementSettings_OutputDestinationChanged);
                service.Configuration.HlsMeasurementSettings.OutputDestinationChanged -= new Plugin.Vsm.Data.Configuration.CommonMeasurement.OutputDestinationChangedEventHandler(HlsMeasurementSettings_OutputDestinationChanged);
                service.Configuration.SpeechMappingMeasurementSettings.OutputDestinationChanged -= new Plugin.Vsm.Data.Configuration.CommonMeasurement.OutputDestinationChangedEventHandler(SpeechMappingMeasurementSettings_OutputDestinationChanged);
                service.WarningSync -= new WarningEventHandler(service_WarningSync);
                service.Dispose();
                service = null;
            }

            EarSelectionChanged = null;
            RequestConnectionStateChangeEvent = null;
            MinimizeFormEvent = null;
            RemoveAllEventListeners = null;
            AddEventListeners = null;
            TestModalityLoaded = null;
        }

        #endregion

    }
}
