using System.Collections.Generic;
using System.Windows.Forms;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.UI.Components;
using BriteMex.Plugin.Rem.UI.ComponentTools;
using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.License;
using System;
using BriteMex.Utility;
using System.Diagnostics;
using BoolEventHandler = BriteMex.Plugin.Rem.Types.BoolEventHandler;
using WarningEventArgs = BriteMex.Plugin.Rem.Types.WarningEventArgs;
using BoolEventArgs = BriteMex.Plugin.Rem.Types.BoolEventArgs;

namespace BriteMex.Plugin.Rem.UI.Process
{
    /// <summary>
    /// Logic for Singleton.
    /// </summary>
    public static class LogicSingleton
    {
#region Variables

        /// <summary>
        /// test modality
        /// </summary>
        private static TestModality? oldTestModality = null;

        /// <summary>
        /// The service
        /// </summary>
        private static RemServiceInterface service;

        /// <summary>
        /// Is form minimized or not
        /// </summary>
        private static bool minimized = false;

        /// <summary>
        /// Last shown window
        /// </summary>
        private static IWin32Window shownWindow = null;

        /// <summary>
        /// Default set of modified details, used at start and after Reset, so the first read
        /// reports every detail as changed.
        /// </summary>
        private static List<ClientDetails> initialModifiedDetails = new List<ClientDetails>()
        {
            ClientDetails.Id,
            ClientDetails.FirstName,
            ClientDetails.LastName,
            ClientDetails.BirthDate,
            ClientDetails.Gender
        };


        #region ClientChanges

        /// <summary>
        /// The client details that were modified by the last client change.
        /// </summary>
        private static List<ClientDetails> _modifiedDetails = initialModifiedDetails;

        /// <summary>
        /// Starts true so the first consumer treats the client as new before any ClientChanged
        /// event has arrived.
        /// </summary>
        private static bool clientChangedForFittingDetails = true;

        #endregion
        #endregion

        #region Events

        public static event ConnectionStatesEventHandler RequestConnectionStateChangeEvent;

        /// <summary>
        /// Raises the remove all event listeners event.
        /// </summary>
        public static event TestModalityEventHandler RemoveAllEventListeners;

        /// <summary>
        /// Raises event to set eventhandlers of ui for to be enabled (activated) and to be disabled (deactivated)
        /// </summary>
        public static event TestModalityEventHandler AddEventListeners;

        /// <summary>
        /// Raises the TestModality Loaded event.
        /// </summary>
        public static event TestModalityEventHandler TestModalityLoaded;

        /// <summary>
        /// Raises the notification event.
        /// </summary>
        public static event NotificationEventHandler Notification;

        /// <summary>
        /// Raises the post notification event.
        /// </summary>
        public static event NotificationEventHandler PostNotification;

        /// <summary>
        /// Raises the minimize form event.
        /// </summary>
        public static event BoolEventHandler MinimizeFormEvent;

        #endregion
        /// <summary>
        /// Sends the reconfigure notification.
        /// </summary>
        public static void RequestConfigurationWizard()
        {
            if (Notification != null)
                Notification(null, new NotificationEventArgs(new ReconfigureNotification()));
        }

        /// <summary>
        /// Reset to initialize the ClientChangedEvent (default)
        /// </summary>
        public static void Reset()
        {
            // Puts back the same shared default list instance. A caller that changes the list from
            // ClientModifiedDetails also changes this default for every later Reset.
            _modifiedDetails = initialModifiedDetails;
        }

        /// <summary>
        /// Creates the service interface
        /// </summary>
        public static void CreateServiceInterface(NotificationEventHandler postNotification,
            NotificationEventHandler sendNotification,
            ConnectionStatesEventHandler requestConnectionStateChangeEvent,
            BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling.DeviceObjectEventHandler deviceObjectChangedSync,
            RemConnectionStateEventHandler connectionStateChanged,
            PlatformUpdateMeasurementEar platformUpdateMeasurementEar)
        {
            Trace.WriteLine("> Plugin.Rem.UI.Process.LogicSingleton.CreateServiceInterface begin");

            // The host handlers are subscribed before the service is built, so notifications the
            // service raises during construction already reach the host.
            PostNotification += postNotification;
            Notification += sendNotification;
            RequestConnectionStateChangeEvent += requestConnectionStateChangeEvent;

            service = new RemServiceInterface(RuntimeState_TestModalityChanged,
                service_WarningSync,
                service_SendNotification,
                service_PostNotification,
                deviceObjectChangedSync,
                connectionStateChanged,
                platformUpdateMeasurementEar);

            // Subscribed after construction, because Configuration exists only on the created
            // service.
            service.Configuration.RemMeasurementSettings.ClientChanged += RemMeasurementSettings_clientChanged;
            service.RequestLicenseKey += service_RequestLicenseKey;

            Trace.WriteLine("< Plugin.Rem.UI.Process.LogicSingleton.CreateServiceInterface end");
        }

        /// <summary>
        /// The list of ClientDetails that's modified due client change
        /// </summary>
        public static List<ClientDetails> ClientModifiedDetails
        {
            get
            {
                return _modifiedDetails;
            }
        }

        /// <summary>
        /// The CurrentMEasurementSettings.ClientChanged event
        /// </summary>
        private static void RemMeasurementSettings_clientChanged(ref IxbeVel.MeasurementMetaData.Interface.Client client, List<ClientDetails> modifiedDetails)
        {
            // The list from the event is kept by reference, not copied, so changes the sender
            // later makes to it show up in ClientModifiedDetails.
            _modifiedDetails = modifiedDetails;
            clientChangedForFittingDetails = true;
        }

        /// <summary>
        /// True at start, when current client is changed so information relevant for a fitting is changed
        /// </summary>
        public static bool ClientChangedForFittingDetails
        {
            get
            {
                return clientChangedForFittingDetails;
            }
            set
            {
                // Only false may be assigned. A true value can come only from the initial field
                // value or from RemMeasurementSettings_clientChanged, and callers reset the flag
                // once they have handled the change.
                if(value) throw new ArgumentOutOfRangeException("Use setter only for resetting, not for setting");
                
                clientChangedForFittingDetails = value;
            }
        }

        /// <summary>
        /// Get the help namespace
        /// </summary>
        public static string GetHelpNamespace()
        {
            return HelpNamespaceProvider.HelpNamespace; 
        }

        /// <summary>
        /// Gets the service interface
        /// </summary>
        public static RemServiceInterface ServiceInterface
        {
            get
            {
                return service;
            }
        }

        /// <summary>
        /// True when running mode is standalone
        /// </summary>
        public static bool IsStandalone
        {
            get
            {
                // Asked of the host once by notification and then cached for the life of the
                // process. The cast assumes the handler has filled Value with an IRunningMode; if
                // no handler is attached, Value stays unset and the cast or the property access
                // fails.
                if (!isStandalone.HasValue)
                {
                    GetGlobalValueNotification runningModeNotification = new GetGlobalValueNotification(GlobalValue.Deployment, null);
                    service_SendNotification(null, new NotificationEventArgs(runningModeNotification));
                    IRunningMode runningMode = (IRunningMode)runningModeNotification.Value;
                    isStandalone = runningMode.Standalone;
                }

                return (bool)isStandalone;
            }
        }
        private static bool? isStandalone = null;

        /// <summary>
        /// Sends the notification.
        /// </summary>
        private static void service_SendNotification(object sender, NotificationEventArgs e)
        {
            if (Notification != null)
                Notification(null, e);
        }

        /// <summary>
        /// Posts the notification.
        /// </summary>
        private static void service_PostNotification(object sender, NotificationEventArgs e)
        {
            if (PostNotification != null)
                PostNotification(null, e);
        }

        /// <summary>
        /// Supplies the sync object.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames")]
        public static void SupplySyncObject()
        {
            // Passes straight through to the service, so this fails if CreateServiceInterface has
            // not run or Dispose has already cleared the service.
            ServiceInterface.SupplySyncObject();
        }

        /// <summary>
        /// Requests the connection state change.
        /// </summary>
        ///<param name="newState">new state</param>
        public static void RequestConnectionStateChange(ConnectionStates newState)
        {
            if (RequestConnectionStateChangeEvent != null)
                RequestConnectionStateChangeEvent(null, new ConnectionStatesEventArgs(newState));
        }

        /// <summary>
        /// Sets the state of the control panel connection.
        /// </summary>
        /// <param name="state">The state.</param>
        public static void SetControlPanelConnectionState(ConnectionStates state)
        {
            ServiceInterface.RuntimeState.ControlPanelConnectionState = state;
        }

        /// <summary>
        /// Returns the state of the control panel connection.
        /// </summary>
        public static ConnectionStates ControlPanelConnectionState
        {
            get { return ServiceInterface.RuntimeState.ControlPanelConnectionState; }
        }

        /// <summary>
        /// Returns or sets the connect state to the Controlpanel
        /// </summary>
        public static bool ControlPanelAutoConnect
        {
            get { return controlPanelAutoConnect; }
            set { controlPanelAutoConnect = value; }
        }

        /// <summary>
        /// autoconnect to controlpanel
        /// </summary>
        private static bool controlPanelAutoConnect = true;


        /// <summary>
        /// Shows the warning dialog in a warning ID
        /// </summary>
        /// <param name="errorCode">The error code</param>
        /// <param name="warningId">The warning ID</param>
        /// <param name="warningText">Warning message</param>
        /// <returns>The dialog result</returns>
        public static DialogResult ShowWarningDialog(ErrorCode errorCode, System.Guid warningId, string warningText)
        {
            IWin32Window win = null;
            // The remembered window is used as owner only while the form is minimized; otherwise
            // the dialog gets the default owner.
            if (minimized)
                win = shownWindow;

            if (win != null)
            {
                // An empty warning ID selects the plain OK dialog; any other ID uses the ID-aware
                // overload.
                if (warningId == Guid.Empty)
                    return ExceptionHandler.ShowWarningDialog(errorCode, warningText, win, MessageBoxButtons.OK);
                else
                    return ExceptionHandler.ShowWarningDialog(errorCode, warningId, warningText, win);
            }
            else
            {
                if (warningId == Guid.Empty)
                    return ExceptionHandler.ShowWarningDialog(errorCode, warningText, MessageBoxButtons.OK);
                else
                    return ExceptionHandler.ShowWarningDialog(errorCode, warningId, warningText);
            }
        }

        /// <summary>
        /// Shows the warning dialog.
        /// </summary>
        /// <param name="errorCode">The error code</param>
        /// <param name="warningText">The warning text.</param>
        /// <param name="buttons">The buttons.</param>
        public static DialogResult ShowWarningDialog(ErrorCode errorCode, string warningText, MessageBoxButtons buttons)
        {
            IWin32Window win = null;
            if (minimized)
                win = shownWindow;

            if (win != null)
                return ExceptionHandler.ShowWarningDialog(errorCode, warningText, win, buttons);
            else
            {
                // With no owner window in IMC mode, an explicit null owner is passed instead of
                // calling the overload without an owner.
                if (service.ImcMode)
                    return ExceptionHandler.ShowWarningDialog(errorCode, warningText, null, buttons);
                else
                    return ExceptionHandler.ShowWarningDialog(errorCode, warningText, buttons);
            }
        }

        /// <summary>
        /// service WarningEvent
        /// </summary>
        private static void service_WarningSync(object sender, WarningEventArgs e)
        {
            // A retry request takes priority over the warning ID. Retry is set from the Retry
            // button; in the other two branches only ResultOk is set, from OK.
            if (e.Retry)
            {
                e.Retry = DialogResult.Retry == ShowWarningDialog(e.ErrorCode, e.WarningText, MessageBoxButtons.RetryCancel);
            }
            else if (e.WarningId == Guid.Empty)
            {
                e.ResultOk = (ShowWarningDialog(e.ErrorCode, e.WarningText, MessageBoxButtons.OK) == DialogResult.OK);
            }
            else
            {
                e.ResultOk = (ShowWarningDialog(e.ErrorCode, e.WarningId, e.WarningText) == DialogResult.OK);
            }
        }


        /// <summary>
        /// RuntimeState_TestModalityChanged
        /// </summary>
        private static void RuntimeState_TestModalityChanged(object sender, TestModalityEventArgs e)
        {
        }

        /// <summary>
        /// Gets or sets the test modality.
        /// </summary>
        /// <value>The test modality.</value>
        public static TestModality TestModality
        {
            get { return ServiceInterface.RuntimeState.CurrentTestModality; }
            set
            {
                // Acts only when no modality is stored or the value differs, so assigning the
                // current modality again does nothing. After None, oldTestModality stays null, so
                // setting None again repeats the whole sequence.
                if (oldTestModality == null || (TestModality)oldTestModality != value)
                {
                    if (RemoveAllEventListeners != null && oldTestModality != null)
                        RemoveAllEventListeners(null, new TestModalityEventArgs((TestModality)oldTestModality));

                    // Cleared before the new modality is applied, so if a listener or the runtime
                    // state throws, the next assignment does not skip removal for a modality whose
                    // listeners are already gone.
                    oldTestModality = null;

                    ServiceInterface.RuntimeState.CurrentTestModality = value;
                    // For None, no listeners are added; the floating live feed is shown with a
                    // zero handle, an empty position and false.
                    if (value == TestModality.None)
                    {
                        ServiceInterface.ShowFloatingLiveFeed(IntPtr.Zero, BriteMex.LowLevelUtility.WindowPositionAndState.Empty, false);
                    }
                    else
                    {
                        if (AddEventListeners != null)
                            AddEventListeners(null, new TestModalityEventArgs(ServiceInterface.RuntimeState.CurrentTestModality));

                        // Only a modality other than None is remembered. Switching away from None
                        // therefore never raises RemoveAllEventListeners for None.
                        oldTestModality = ServiceInterface.RuntimeState.CurrentTestModality;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the test modality loaded.
        /// </summary>
        /// <param name="testModality">The test modality.</param>
        public static void SetTestModalityLoaded(TestModality testModality)
        {
            if (TestModalityLoaded != null)
                TestModalityLoaded(null, new TestModalityEventArgs(testModality));

        }

        /// <summary>
        /// Dispose
        /// </summary>
        public static void Dispose()
        {
            Trace.WriteLine("> Plugin.Rem.UI.Process.LogicSingleton disposal");

            if (service != null)
            {
                // Unsubscribes before the service is disposed so no handler of this class runs on
                // a disposed service. The handlers given to the constructor are removed here
                // through the service's events.
                service.RuntimeState.testModalityChanged -= RuntimeState_TestModalityChanged;
                service.WarningSync -= service_WarningSync;
                service.Dispose();
                service = null;
            }

            // Clears the static events so that a later CreateServiceInterface does not add
            // handlers on top of old ones. PostNotification, MinimizeFormEvent and
            // ChangedToRequestedTM are not cleared here.
            Notification = null;
            RequestConnectionStateChangeEvent = null;
            TestModalityLoaded = null;
            RemoveAllEventListeners = null;
            AddEventListeners = null;

            Trace.WriteLine("< Plugin.Rem.UI.Process.LogicSingleton disposed");
        }

        /// <summary>
        /// Minimize or maximize the form
        /// </summary>
        /// <param name="minimized">true for minimize, false for maximize</param>
        /// <param name="shownWindow">The last shown window</param>
        public static void MinimizeForm(bool minimized, IWin32Window shownWindow)
        {
            // Window and minimized state are recorded only when a listener exists; with no
            // listener the call has no effect at all.
            if (LogicSingleton.MinimizeFormEvent != null)
            {
                LogicSingleton.shownWindow = shownWindow;
                LogicSingleton.minimized = minimized;
                LogicSingleton.MinimizeFormEvent(null, new BoolEventArgs(minimized));
            }
        }

        /// <summary>
        /// The window that is always shown on top
        /// </summary>
        public static RemOnTop OnTopWindow
        {
            get
            {
                // Creates the on-top window again once it has been disposed, so callers always get
                // a usable instance.
                if (onTopWindow == null || onTopWindow.IsDisposed)
                    onTopWindow = new RemOnTop();

                return onTopWindow;

            }
        }
        private static RemOnTop onTopWindow;

        /// <summary>
        /// Requests to change the current test modality
        /// </summary>
        /// <param name="tm">The requested test modality</param>
        public static void RequestTestmodalityChange(TestModality tm)
        {
            // With no notification listener, the request is not sent, but ChangedToRequestedTM is
            // still raised for tm.
            if (Notification != null)
            {
                // The indexer assumes tm has an entry in TmTypeNamesShort; a modality without one
                // throws before anything is sent.
                RequestTestmodalityChangeNotification notification = new RequestTestmodalityChangeNotification(TM_Types.TmTypeNamesShort[tm]);
                Notification(null, new NotificationEventArgs(notification));

            }

            if (ChangedToRequestedTM != null)
                ChangedToRequestedTM(null, new EventArgs<TestModality>(tm));
        }

        /// <summary>
        /// Raised when the request for changing testmodality has finished (it has been received by RCP and PCP app)
        /// </summary>
        public static event EventHandler<EventArgs<TestModality>> ChangedToRequestedTM;

        /// <summary>
        /// RequestBaseboardLicenseKey
        /// </summary>
        private static void service_RequestLicenseKey(object sender, RequestLicenseKeyEventArgs e)
        {
            using (HWLicenseDialog dlgName = new HWLicenseDialog(e.SerialNumber, LogicSingleton.GetHelpNamespace(), HelpInfo.strHelpKeywordLicense))
            {
                // Any result other than OK, including closing the dialog, cancels the licence
                // request instead of returning an empty key.
                if (ShowDialog(dlgName) == DialogResult.OK)
                    e.LicenseKey = dlgName.LicenseKey;
                else
                    e.Cancel = true;
            }
        }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <param name="frm">The FRM.</param>
        private static DialogResult ShowDialog(Form frm)
        {
            IWin32Window win = LogicSingleton.shownWindow;
            // With no remembered window, the host is asked for its main form window to act as
            // owner. If nothing answers, win stays null and ShowDialog uses the default owner.
            if (win == null)
            {
                RequestKernelFormWindow requestKernelFormWindow = new RequestKernelFormWindow();
                service_SendNotification(null, new NotificationEventArgs(requestKernelFormWindow));
                win = requestKernelFormWindow.Window;
            }
            return frm.ShowDialog(win);
        }
    }
}
