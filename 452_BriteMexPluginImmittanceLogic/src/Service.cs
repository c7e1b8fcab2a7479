/*
 * Links a host application's notification engine with a native immittance engine (CImpLogic),
 * reached directly or through FrameWorkFacadeAdapter, as one lazily created instance. Native
 * callbacks about connection, sync, measurement progress, ear selection, battery and data changes
 * mostly end in EditNativeData, which reads the left and right actions from native, stamps their
 * ids and either opens a new measurement for write or pushes refresh and description notifications
 * to the host. In the other direction, PushKernelDataToNative and ActionChanged load stored
 * actions from the host and hand them to native, together with an audiogram chosen by date. The
 * flags connecting, editingEnding and openingForWrite, and the counter thisIsOurOwnChange, are
 * shared state that tells handlers which changes the service caused itself and which steps to
 * skip. Export, print and NoahAction conversion build copies of the current actions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.IO;

using BriteMex.Plugin;
using BriteMex.Plugin.Immittance.Data;
using BriteMex.Plugin.Immittance.ImmittanceSettings;
using BriteMex.Plugin.Immittance.FrameWorkFacadeAdapter;
using BriteMex.Utility;

using BriteMex.Diagnostics;
using System.Reflection;
using NorsaVel.NoahDataTypeCodes;
using NorsaVel.GenericXmlSerializer;
using Interop.TMImpLogic;
namespace BriteMex.Plugin.Immittance.Logic
{
    // Inside the namespace: outside it BriteMex.Plugin.Action (an enclosing namespace's type) wins over the alias.
    using Action = BriteMex.Plugin.Immittance.Data.Action;
    // The action metadata types (ActionId, ActionData) stand under IxbeVel.MeasurementMetaData.Interface.
    using Modules = IxbeVel;

    public sealed partial class Service
    {
        #region Singleton

        /// <summary>
        /// Creates the instance on the first call and returns that same object on later calls until
        /// Dispose clears it. After that, the next call builds a fresh instance.
        /// </summary>
        public static Service Instance()
        {
            if (theService == null)
            {
                theService = new Service();
            }
            return theService;
        } //Instance

        /// <summary>
        /// Lets the current instance clean up through MyDispose and then drops the reference, so
        /// the next Instance() call creates a new service. Calling it when no instance exists only
        /// resets the null field.
        /// </summary>
        public static void Dispose()
        {
            if (theService != null)
            {
                theService.MyDispose();
            }
            theService = null;

        }

        /// <summary>
        /// Backing field for the lazily created instance; it is null before the first Instance()
        /// call and after Dispose.
        /// </summary>
        private static Service theService;

        #endregion

        #region Fields

        private EventContainer onlineEventsContainer;

        /// <summary>
        /// Handed to each WaitForMeasurementToCompleteCommandInvoker when a measurement starts, as
        /// the set of handles that invoker works with.
        /// </summary>
        private List<System.Threading.AutoResetEvent> endMeasurementConditions = null;
        /// <summary>
        /// Reset when the native engine reports that a measurement has started and set again when
        /// it reports the measurement has stopped.
        /// </summary>
        private System.Threading.AutoResetEvent measurementFinishedAutoResetEvent = null;
        /// <summary>
        /// Reset when an in-sync connection is reported and set when a disconnect is reported, so
        /// anything waiting on it is released by a disconnect.
        /// </summary>
        private System.Threading.AutoResetEvent deviceDisConnectedAutoResetEvent = null;

        /// <summary>
        /// Re-entrancy guard for tmImpLogic_OnSwitchTM; it is true only while that handler is
        /// sending its modality-change notification.
        /// </summary>
        private bool insideOnTmSwitch = false;

        /// <summary>
        /// Native engine object. It receives the active-plugin flag, new-action requests, the saved
        /// flag, and client and user information.
        /// </summary>
        private CImpLogic tmImpLogic;

        private bool alreadyListeningToNativeData = false;
        private System.ComponentModel.ISynchronizeInvoke synchronizationObject = null;

        private ITestModality activeTestModality;

        /// <summary>
        /// Set true by any Connected report, even one that is not yet in sync, and false on a
        /// disconnect. Its value is what ConnectionStateChanged reports, and NewImmittanceAction
        /// does nothing while it is false.
        /// </summary>
        private bool weHavePhysicalConnection = false;
        /// <summary>
        /// Remembers that the last Connected report was out of sync, so a following disconnect
        /// forces the state to NotConnected.
        /// </summary>
        private bool wasConnectedButNotInSync = false;
        /// <summary>
        /// Audiogram passed to native alongside the impedance actions. It is chosen by
        /// FindRelatedAudiogram, or taken from an incoming audiogram action in ActionChanged.
        /// </summary>
        private Action referencedAudiogram;

        private bool activePlugin = false;
        private ImmittanceMeasurement _immittanceMeasurement;
        private Device device;

        /// <summary>
        /// Depth counter for changes the service makes itself. While it is above zero,
        /// ActionChanged skips its disconnect and reload branch. Each decrement is clamped so the
        /// value never drops below zero.
        /// </summary>
        private int thisIsOurOwnChange;

        /// <summary>
        /// True only while EditNativeData is opening a new measurement for write. ActionChanged
        /// then skips the audiogram lookup, because the callbacks it receives come from this
        /// service's own open.
        /// </summary>
        bool openingForWrite;

        /// <summary>
        /// True for the duration of NewSession. During that time a Connected report takes the
        /// disconnect path in tmImpLogic_OnDeviceConnected2, and SetConnectionState does nothing.
        /// </summary>
        private bool editingEnding = false;

        /// <summary>
        /// Logical connection state, reported by the ConnectionState property and changed by it and
        /// by SetConnectionState.
        /// </summary>
        private ConnectionStates currentConnectionState
            = ConnectionStates.NotConnected;
        /// <summary>
        /// Ensures that only the first ongoing=true report of a measurement starts a waiting
        /// thread. It is re-armed when ongoing=false arrives.
        /// </summary>
        private bool bFirstTimeOngoingTrue = true;
        /// <summary>
        /// Set when a connection or a new session is requested and cleared by the next connect or
        /// disconnect callback. While it is true, data-change and measurement callbacks do not read
        /// from native.
        /// </summary>
        private bool connecting = false;

        /// <summary>
        /// Cached actors. The Actors getter reloads them from the host whenever they equal
        /// Actors.Empty.
        /// </summary>
        private IxbeVel.MeasurementMetaData.Interface.Actors actors;

        #endregion

        #region Events and event handling

        private void tmImpLogic_OnRequestNew()
        {
        }

        /// <summary>
        /// Runs only while a physical connection exists. It asks every listener to end editing of
        /// both impedance types, and only if they accept does it create a native action, push the
        /// actors, stamp fresh action ids and read the data back from native.
        /// </summary>
        public void NewImmittanceAction()
        {
            if (!weHavePhysicalConnection)
            {
                return;
            }

            MyEndEditingNotification endEditing = new MyEndEditingNotification(new DataType[] { DataType.ImpedanceLeft, DataType.ImpedanceRight });
            NotificationEngine.Instance.Execute(endEditing);
            if (endEditing.Accepted)
            {
                bool localOnly = !weHavePhysicalConnection;
                CreateNewAction(localOnly);

                // Actors is read through its getter here, which first refreshes client and user
                // info from native and then sends the result back to native.
                SetNativeActors(Actors);

                if (this._immittanceMeasurement != null && this._immittanceMeasurement.ActionL != null)
                {
                    // Each ear is stamped with its own DateTime.Now call. When EditNativeData runs
                    // next, SetActionId can keep these ids, but only if the measurement has both
                    // ears and is neither write-protected nor in use.
                    this._immittanceMeasurement.ActionL.ActionData.ActionId =
                        new Modules.MeasurementMetaData.Interface.ActionId(
                            (DataType)DataType.ImpedanceLeft, System.DateTime.Now);
                }
                if (this._immittanceMeasurement != null && this._immittanceMeasurement.ActionR != null)
                {
                    this._immittanceMeasurement.ActionR.ActionData.ActionId =
                        new Modules.MeasurementMetaData.Interface.ActionId(
                            (DataType)DataType.ImpedanceRight, System.DateTime.Now);
                }

                EditNativeData();
            }
        }

        /// <summary>
        /// Same flow as NewImmittanceAction, except that the new action is requested through the
        /// facade and no physical connection is required. If the end-editing request is refused,
        /// native is disconnected and a new action is requested with other arguments instead.
        /// </summary>
        public void tmImpLogic_OnRequestNewAction()
        {
            bool allowEditingEnding = false;
            try
            {
                MyEndEditingNotification endEditingL = new MyEndEditingNotification(new DataType[] { DataType.ImpedanceLeft, DataType.ImpedanceRight });
                NotificationEngine.Instance.Execute(endEditingL);
                allowEditingEnding = endEditingL.Accepted;
            } catch
            {
                throw;
            }

            if (allowEditingEnding)
            {
                // These arguments are used on the accepted path; the refused path below passes
                // zeros.
                FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.Instance().RequestNewAction(-1, 0, -1);

                SetNativeActors(Actors);

                if (this._immittanceMeasurement != null && this._immittanceMeasurement.ActionL != null)
                {
                    this._immittanceMeasurement.ActionL.ActionData.ActionId =
                        new Modules.MeasurementMetaData.Interface.ActionId(
                            (DataType)DataType.ImpedanceLeft, System.DateTime.Now);
                }
                if (this._immittanceMeasurement != null && this._immittanceMeasurement.ActionR != null)
                {
                    this._immittanceMeasurement.ActionR.ActionData.ActionId =
                        new Modules.MeasurementMetaData.Interface.ActionId(
                            (DataType)DataType.ImpedanceRight, System.DateTime.Now);
                }
                EditNativeData();
            }
            else
            {
                // The same value is passed as the first and third argument of RequestNewAction.
                short measuredEar = 0;
                ExternalDisconnect();
                FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.Instance().RequestNewAction(measuredEar, 0, measuredEar);
            }
        }

        /// <summary>
        /// Delegate called by the native implementation then the battery level changes
        /// </summary>
        /// <param name="batteryStatus"></param>
        /// <param name="ChargingStatus"></param>
        private void tmImpLogic_OnBatteryStatusChanged(MSSCommon.e_BatteryState batteryStatus, MSSCommon.e_ChargerState ChargingStatus)
        {
            // A charging report takes priority over the reported level, so a charging device shows
            // Charging whatever its battery state. Reports that arrive while device is null are
            // ignored.
            if (this.device != null)
            {
                if (ChargingStatus == MSSCommon.e_ChargerState.CS_Charging)
                {
                    this.device.BatteryLevel = Plugin.BatteryLevel.Charging;
                }
                else
                {
                    this.device.BatteryLevel = FromBatteryState(batteryStatus);
                }
            }
        }

        /// <summary>
        /// Converts the native battery state into the plugin's levels. BS_PoweredOff and any state
        /// not listed both map to Empty.
        /// </summary>
        private Plugin.BatteryLevel FromBatteryState(MSSCommon.e_BatteryState batteryState)
        {
            switch (batteryState)
            {
                case MSSCommon.e_BatteryState.BS_Normal: //full
                    return Plugin.BatteryLevel.Full;
                case MSSCommon.e_BatteryState.BS_NormalLow:
                    return Plugin.BatteryLevel.Medium;
                case MSSCommon.e_BatteryState.BS_CriticallyLow:
                    return Plugin.BatteryLevel.Low;
                case MSSCommon.e_BatteryState.BS_BatteryEmpty:
                    return Plugin.BatteryLevel.Empty;
                case MSSCommon.e_BatteryState.BS_PoweredOff:
                    return Plugin.BatteryLevel.Empty;
                default:
                    return Plugin.BatteryLevel.Empty;
            }
        }

        /// <summary>
        /// We want to print out the report
        /// </summary>
        private void tmImpLogic_OnPrintReportRequested()
        {
            // Looks for the report template in the current language's folder, for example
            // BaseDirectory\Reporting\de. If that folder does not exist it uses Reporting\en
            // instead, and the template file name is fixed.
            string currentPath = Path.Combine(InstalledInfo.BaseDirectory,
           Path.Combine("Reporting", BriteMex.LowLevelUtility.RuntimeInfo.CurrentLanguageFolderName));
            currentPath = Directory.Exists(currentPath) ? currentPath : Path.Combine(InstalledInfo.BaseDirectory, @"Reporting\en");
            string templatePath = Path.Combine(currentPath, "Immittance - Expanded.xml");

            PrintRequestNotification printRequestNotification = new PrintRequestNotification(templatePath);
            Plugin.Immittance.Logic.NotificationEngine.Instance.Execute(printRequestNotification, true, true);
        }

        /// <summary>
        /// Default action is to call "EditNativeData();". Adding as an alias, but this function does nothing itself.
        /// </summary>
        public void UpdateData()
        {
            // Public entry point that re-reads native data into the measurement.
            this.EditNativeData();
        }

        /// <summary>
        /// The native Immittance Engine has ordered a switch of Test Modalities
        /// </summary>
        /// <param name="TestModality">The modality to switch to</param>
        private void tmImpLogic_OnSwitchTM(MSSCommon.t_TMOrderID TestModality)
        {
            // A second switch request that arrives while the notification is still being handled
            // returns at once. The finally block clears the guard even if the notification throws.
            if (this.insideOnTmSwitch)
            {
                return;
            }
            this.insideOnTmSwitch = true;
            try
            {
                string newPlugin = TMFromOrderID(TestModality);
                NotificationEngine.Instance.Execute(new RequestTestmodalityChangeNotification(newPlugin), false, true);
            }
            finally
            {
                this.insideOnTmSwitch = false;
            }
        }

        /// <summary>
        /// Converts a native order id into a plugin name; any id that is not listed falls back to
        /// the Tymp plugin.
        /// </summary>
        private static string TMFromOrderID(MSSCommon.t_TMOrderID orderId)
        {
            switch (orderId)
            {
                case MSSCommon.t_TMOrderID.TMOID_TYMP: return "BriteMex.Plugin.Immittance.Tymp";
                case MSSCommon.t_TMOrderID.TMOID_RC_REFLEX: return "BriteMex.Plugin.Immittance.Threshold";
                case MSSCommon.t_TMOrderID.TMOID_RC_DECAY: return "BriteMex.Plugin.Immittance.Decay";
                case MSSCommon.t_TMOrderID.TMOID_ETFP: return "BriteMex.Plugin.Immittance.Etfp";
                default: return "BriteMex.Plugin.Immittance.Tymp";
            }
        }

        /// <summary>
        /// Delegate called by the native implementation then the ear selection has changed
        /// </summary>
        /// <param name="Ear">The selected ear</param>
        private void tmImpLogic_OnEarSelect(MSSCommon.TEarSelection Ear)
        {
            // Choosing both ears starts the full new-action flow. Choosing one ear only broadcasts
            // an ear-state change.
            if (Ear == MSSCommon.TEarSelection.TE_BOTH)
            {
                tmImpLogic_OnRequestNewAction();
            }
            else
            {
                EarStateChangedNotification earStateChanged = new EarStateChangedNotification();
                NotificationEngine.Instance.Execute(earStateChanged);
            }
        }

        /// <summary>
        /// When measurement data changed, it re-reads native unless a connection is still being set
        /// up. When only settings changed, it refreshes them only while a physical connection
        /// exists, which is stricter than tmImpLogic_OnMeasSettingsChanged.
        /// </summary>
        private void tmImpLogic_OnDataChanged(bool vbOnlyMeasSettingsChanged)
        {
            if (!vbOnlyMeasSettingsChanged)
            {
                if (!this.connecting)
                {
                    EditNativeData();
                }
            }
            else
            {
                if (weHavePhysicalConnection)
                {
                    MeasurementSetupFacade.Instance.RefreshSettingsFromDevice();
                }
            }
        }

        /// <summary>
        /// Refreshes settings from the device without checking whether a physical connection
        /// exists.
        /// </summary>
        private void tmImpLogic_OnMeasSettingsChanged()
        {
            MeasurementSetupFacade.Instance.RefreshSettingsFromDevice();
        }

        /// <summary>
        /// Delegate called by the native implementation then the connection status changed. 
        /// When this event reports a connection, the device might not be in sync , too.
        /// </summary>
        /// <param name="Connected"></param>
        /// <param name="InSync"></param>
        /// <param name="Writable"></param>
        /// <param name="bstrSN"></param>
        /// <param name="bstrFriendlyName"></param>
        /// <param name="bstrPort"></param>
        /// <param name="bstrDeviceAddress"></param>
        private void tmImpLogic_OnDeviceConnected2(bool Connected, bool InSync, bool Writable, string bstrSN, string bstrFriendlyName, string bstrPort, string bstrDeviceAddress)
        {
            // While NewSession is running (editingEnding), even a Connected report falls into the
            // disconnect branch below.
            if (Connected && !editingEnding)
            {
                // We have a serial Connection
                weHavePhysicalConnection = true;

                // If instrument is NOT in Sync, we must wait for next OnDeviceConnected callback
                if (!InSync)
                {
                    wasConnectedButNotInSync = true;
                    return;
                }

                wasConnectedButNotInSync = false;

                // AutoSelect Deviceinterface
                Data.DeviceConfiguration deviceConfiguration =
                  SettingsManager.ConfigurationSettings.DeviceConfiguration;

                // The stored configuration is updated only when both address and port are given
                // and either the address matches the selected device or the port is "DEMO". For
                // example, if the stored address is A and the device reports B on COM3, both the
                // configuration and the device name stay as they are.
                if (bstrDeviceAddress.Length != 0 && bstrPort.Length != 0)
                {
                    if (deviceConfiguration.SelectedDevice.BluetoothAddress == bstrDeviceAddress || bstrPort.Equals("DEMO"))
                    {
                        deviceConfiguration.SelectedDevice.BluetoothAddress = bstrDeviceAddress;
                        deviceConfiguration.SelectedDevice.ComPort = bstrPort;

                        // Update com bucket
                        this.device.Name = bstrFriendlyName;
                    }
                }

                // The order matters: the state is set first, the disconnect event is reset, actors
                // are pushed and native data is read. Only then is connecting cleared and the
                // connection event raised.
                SetConnectionState(ConnectionStates.Connected);

                // reset => wait for WaitForMeasurementToCompleteThread
                this.deviceDisConnectedAutoResetEvent.Reset();
                SetNativeActors(this.actors);
                EditNativeData();
                connecting = false;
                OnConnectionStateChanged();
            }
            else
            {
                // Listeners are told about the loss of the physical link before the logical state
                // is touched.
                weHavePhysicalConnection = false;
                OnConnectionStateChanged();
                try
                {
                    // The logical state is forced to NotConnected only for the active plugin, and
                    // only if the link never reached sync or a connect was pending. Otherwise it
                    // keeps its current value.
                    if (ActivePlugin)
                    {
                        if (wasConnectedButNotInSync)
                            SetConnectionState(ConnectionStates.NotConnected);
                        else if (connecting)
                        {
                            SetConnectionState(ConnectionStates.NotConnected);
                        }
                    }
                    connecting = false;
                    // Releases anything waiting on a disconnect. Failures in this branch are
                    // written to the trace and not rethrown.
                    this.deviceDisConnectedAutoResetEvent.Set();
                }
                catch (Exception ex)
                {
                    StringBuilder traceData = new StringBuilder("tmImpLogic_OnDeviceConnected2 failed with: " + ex.Message);
                    OdsTrace.Instance.WriteError(traceData.ToString());
                }
            }
        }

        /// <summary>
        /// Raised with the current value of weHavePhysicalConnection, not with the logical
        /// ConnectionState.
        /// </summary>
        public event EventHandler<EventArgs<bool>> ConnectionStateChanged;

        private void OnConnectionStateChanged()
        {
            if (this.ConnectionStateChanged != null)
            {
                this.ConnectionStateChanged(this, new EventArgs<bool>(this.weHavePhysicalConnection));
            }
        }

        /// <summary>
        /// Acts only when the value actually changes. It always forwards the new value to native,
        /// and switching the plugin off also disconnects native through the facade.
        /// </summary>
        public bool ActivePlugin
        {
            get
            {
                return this.activePlugin;
            }
            set
            {
                if (this.activePlugin != value)
                {
                    this.activePlugin = value;
                    this.tmImpLogic.SetActivePlugin(this.activePlugin);
                    if (!this.activePlugin)
                    {
                        ExternalDisconnect();
                    }
                }
            }
        }

        /// <summary>
        /// Delegate called by the native implementation when a measurement starts / stops
        /// </summary>
        /// <param name="ongoing">true if a measurement is ongoing</param>
        public void tmImpLogic_OnMeasurementOngoing(bool ongoing)
        {
            if (ongoing)
            {
                if (bFirstTimeOngoingTrue)
                {
                    bFirstTimeOngoingTrue = false;

                    // Native data is read only for the active plugin, outside a pending connect,
                    // and while the facade reports a connection.
                    if (ActivePlugin && !connecting && FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.Instance().IsConnected())
                        EditNativeData();
                    measurementFinishedAutoResetEvent.Reset();

                    // SendNotification runs on a separate named thread so that this callback can
                    // return while the measurement is still running.
                    WaitForMeasurementToCompleteCommandInvoker waitForMeasurementToCompleteCommandInvoker = new WaitForMeasurementToCompleteCommandInvoker(endMeasurementConditions, this);
                    System.Threading.Thread waitForMeasurementToCompleteThread = new System.Threading.Thread(
                        new System.Threading.ThreadStart(
                            delegate()
                            {
                                try
                                {
                                    OdsTrace.Instance.WriteInfo("WaitForMeasurementToCompleteThread BEGIN");
                                    // Marks every action change raised during the notification as
                                    // the service's own, so ActionChanged does not disconnect or
                                    // reload for it. This counter is shared with the calling
                                    // thread.
                                    ++this.thisIsOurOwnChange;
                                    try
                                    {
                                        waitForMeasurementToCompleteCommandInvoker.SendNotification();
                                    }
                                    finally
                                    {
                                        // Decrements the counter but clamps it at zero.
                                        if (this.thisIsOurOwnChange > 0)
                                        {
                                            --this.thisIsOurOwnChange;
                                        }
                                        else
                                        {
                                            this.thisIsOurOwnChange = 0;
                                        }
                                    }
                                    OdsTrace.Instance.WriteInfo("WaitForMeasurementToCompleteThread END");
                                }
                                catch (Exception ex)
                                {
                                    StringBuilder traceData = new StringBuilder("WaitForMeasurementToCompleteThread failed with: " + ex.Message);
                                    OdsTrace.Instance.WriteError(traceData.ToString());
                                }
                            }));
                    waitForMeasurementToCompleteThread.Name = "WaitForMeasurementToCompleteThread";
                    waitForMeasurementToCompleteThread.Start();
                    
                }
            }
            else
            {
                try
                {
                    // Re-armed first, so the next ongoing=true report starts a new waiting thread.
                    bFirstTimeOngoingTrue = true;
                    measurementFinishedAutoResetEvent.Set();
                    if (ActivePlugin && !connecting && FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.Instance().IsConnected())
                        EditNativeData();
                    // Raises DataChanged, which reads ImmittanceMeasurement. Any exception from
                    // these steps is traced and not rethrown.
                    OnDataChanged();
                }
                catch (Exception ex)
                {
                    StringBuilder traceData = new StringBuilder("tmImpLogic_OnMeasurementOngoing failed with: " + ex.Message);
                    OdsTrace.Instance.WriteError(traceData.ToString());
                }
            }

        }

        #endregion Events and event handling

        #region Properties and backing fields

        /// <summary>
        /// When this object is set and reports InvokeRequired, ActionChanged returns without doing
        /// anything.
        /// </summary>
        public System.ComponentModel.ISynchronizeInvoke SynchronizationObject
        {
            get { return this.synchronizationObject; }
            set { this.synchronizationObject = value; }
        }

        /// <summary>
        /// 1. First check for and get the on-going impedance measurement( in which action type is newer 
        /// between the left ear and the right ear ). That returns 1 immittance measurement or 2
        /// immittance measurements, one for the left ear, one for the right ear.
        /// 2. Then take left ear and right ear actions in the measurement and find their actiongroup id.
        /// 3. If exist actiongroup id, then get the action list of the action group id. It returns all actions( left/right/audiogram)
        /// 4. Form a new impedance measurement based on the action list.
        /// </summary>
        /// <returns></returns>
        private static ImmittanceMeasurement GetActionFromKernel()
        {
            // The first entry of each ear's list is taken as that ear's candidate. When both ears
            // exist, the one with the strictly later ActionId time wins, so equal times pick the
            // right ear. For example, with left at 10:00 and right at 10:05, the right ear's
            // ActionGroup is used to collect the group.
            OdsTrace.Instance.WriteInfo(MethodBase.GetCurrentMethod().Name);
            Action actionL = null;
            Action actionR = null;
            IAction measurementL = null;
            IAction measurementR = null;

            IAction measurement = null;

            MyGetActionListNotification md = new MyGetActionListNotification(DataType.ImpedanceLeft);
            NotificationEngine.Instance.Execute(md);
            if (md.ActionList != null && md.ActionList.Length != 0)
            {
                measurementL = md.ActionList[0];
            }

            md = new MyGetActionListNotification(DataType.ImpedanceRight);
            NotificationEngine.Instance.Execute(md);
            if (md.ActionList != null && md.ActionList.Length != 0)
            {
                measurementR = md.ActionList[0];
            }

            if (measurementL != null && measurementR != null)
            {
                if (measurementL.ActionData.ActionId.DateTime >
                    measurementR.ActionData.ActionId.DateTime)
                {
                    measurement = measurementL;
                }
                else
                {
                    measurement = measurementR;
                }
            }
            else if (measurementR != null)
            {
                measurement = measurementR;
            }
            else
            {
                measurement = measurementL;
            }

            if (measurement != null)
            {
                MyGetActionGroupListNotification groupList = new MyGetActionGroupListNotification(measurement.ActionData.ActionGroup);
                NotificationEngine.Instance.Execute(groupList);
                if (groupList.ActionList != null && groupList.ActionList.Length != 0)
                {
                    // Later entries of the same impedance type overwrite earlier ones. If the
                    // group list is empty, the first-entry candidates are kept.
                    foreach (IAction currentAction in groupList.ActionList)
                    {
                        if (currentAction.ActionData.ActionId.DataType == DataType.ImpedanceLeft)
                        {
                            measurementL = currentAction;
                        }
                        if (currentAction.ActionData.ActionId.DataType == DataType.ImpedanceRight)
                        {
                            measurementR = currentAction;
                        }
                    }
                }
            }

            if (measurementL != null)
            {
                actionL = new ImpedanceAction(measurementL.ActionData,
                    measurementL.MeasurementData);
            }
            if (measurementR != null)
            {
                actionR = new ImpedanceAction(measurementR.ActionData,
                    measurementR.MeasurementData);
            }

            // A measurement object is always returned, even when both ears are null, so null
            // checks on this result never fail.
            return new ImmittanceMeasurement(actionL, actionR);
        }

        /// <summary>
        /// Returns the later of the two dates; if they are equal, b is returned.
        /// </summary>
        private DateTime MaxDate(DateTime a, DateTime b)
        {
            if (a > b)
                return a;
            else
                return b;
        }

        /// <summary>
        /// Find related audiogram for impedance measurement. For example: 
        /// ImpedanceLeft.ActionData.ActionId = new ActionId((DataType)DataType.ImpedanceLeft, new DateTime(1111111111111));
        /// if there is an audiogram exists, which satisfies audiogram.ActionData.LastModifiedDate <= new DateTime(2222222222222) 
        /// && audiogram.ActionData.LastModifiedDate > DateTime.MinValue , then this audiogram is the related audiogram.
        /// </summary>
        /// <param name="currentMeasurement"></param>
        /// <returns></returns>
        private Action FindRelatedAudiogram(ImmittanceMeasurement currentMeasurement)
        {
            // For each ear it takes the later of LastModifiedDate and the ActionId time. With both
            // ears it uses the earlier of the two results, and with no ears it uses DateTime.Now.
            // For example, left 10:00 and right 11:00 give 10:00, so an audiogram last modified at
            // 09:30 matches and one at 10:30 does not.
            OdsTrace.Instance.WriteInfo(MethodBase.GetCurrentMethod().Name);
            Action actionL = currentMeasurement == null ? null : currentMeasurement.ActionL;
            Action actionR = currentMeasurement == null ? null : currentMeasurement.ActionR;

            DateTime adateR = DateTime.MinValue;
            DateTime adateL = DateTime.MinValue;
            DateTime adate = DateTime.MinValue;

            if (actionR != null)
            {
                adateR = MaxDate(actionR.ActionData.LastModifiedDate, actionR.ActionData.ActionId.DateTime);
            }

            if (actionL != null)
            {
                adateL = MaxDate(actionL.ActionData.LastModifiedDate, actionL.ActionData.ActionId.DateTime);
            }

            if (actionR != null && actionL != null)
            {
                adate = adateR < adateL ? adateR : adateL;
            }

            if (actionR != null && actionL == null)
            {
                adate = adateR;
            }

            if (actionR == null && actionL != null)
            {
                adate = adateL;
            }
            if (actionR == null && actionL == null)
            {
                adate = DateTime.Now;
            }

            Action resultAction = null;
            var md = new MyGetActionListNotification(DataType.AudiogramAction200);
            NotificationEngine.Instance.Execute(md);
            if (md.ActionList != null && md.ActionList.Length != 0)
            {
                // Takes the first audiogram in the host's list order whose LastModifiedDate is
                // above MinValue and not after the reference date. Audiograms that were never
                // modified never match.
                foreach (IAction currentAction in md.ActionList)
                {
                    if (currentAction.ActionData.LastModifiedDate <= adate &&
                        currentAction.ActionData.LastModifiedDate > DateTime.MinValue)
                    {
                        resultAction =
                        new AudiogramAction(currentAction.ActionData,
                        currentAction.MeasurementData);
                        break;
                    }
                }
            }
            return resultAction;
        }

        /// <summary>
        /// When the modality changes to a non-null value and no measurement is loaded yet, it
        /// raises the connection event, pushes stored data to native and reads native back. The
        /// related audiogram is recomputed on every set while a measurement exists, even if the
        /// value is unchanged.
        /// </summary>
        public ITestModality ActiveTestModality
        {
            get
            {
                return this.activeTestModality;
            }
            set
            {
                if (!object.ReferenceEquals(this.activeTestModality, value))
                {
                    this.activeTestModality = value;
                    if (this.activeTestModality != null && this.ImmittanceMeasurement == null)
                    {
                        OnConnectionStateChanged();
                        this.PushKernelDataToNative();
                        UpdateMeasurementFromNative();
                    }
                }
                if (this.ImmittanceMeasurement != null)
                {
                    this.referencedAudiogram = FindRelatedAudiogram(this.ImmittanceMeasurement);
                }
            }
        }

        private void PushKernelDataToNative()
        {
            // GetActionFromKernel never returns null, so the block below always runs. Assigning to
            // the property also raises DataChanged when the object changes.
            this.ImmittanceMeasurement = GetActionFromKernel();
            if (this.ImmittanceMeasurement != null)
            {
                GetGlobalValueNotification notification = new GetGlobalValueNotification(BriteMex.Plugin.GlobalValue.Actors);
                Plugin.Immittance.Logic.NotificationEngine.Instance.Execute(notification);
                // The Actors setter pushes these actors to native only if they differ from the
                // cached ones.
                this.Actors = (IxbeVel.MeasurementMetaData.Interface.Actors)notification.Value;

                referencedAudiogram = FindRelatedAudiogram(this.ImmittanceMeasurement);
                // Native receives the data as write-protected when the measurement is either
                // write-protected or in use.
                bool writeProtected = ((IMeasurement)this.ImmittanceMeasurement).WriteProtected || ((IMeasurement)this.ImmittanceMeasurement).InUse;
                FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.Instance().SetNativeAction(this.ImmittanceMeasurement.ActionL, this.ImmittanceMeasurement.ActionR,
                    this.referencedAudiogram, writeProtected);
            }
        }
        /// <summary>
        /// Acts only when a different object is assigned. A non-null value raises DataChanged
        /// through OnDataChanged; assigning null only writes a trace line.
        /// </summary>
        internal ImmittanceMeasurement ImmittanceMeasurement
        {
            get
            {
                return this._immittanceMeasurement;
            }
            set
            {
                if (!object.ReferenceEquals(this._immittanceMeasurement, value))
                {
                    if (this._immittanceMeasurement != null)
                    {
                        this._immittanceMeasurement = null;
                    }
                    this._immittanceMeasurement = value;
                    if (this._immittanceMeasurement != null)
                    {
                        OdsTrace.Instance.WriteInfo("set_immittanceMeasurement");
                        OnDataChanged();
                    }
                    else
                    {
                        OdsTrace.Instance.WriteInfo("set_immittanceMeasurement(null)");
                    }
                }
            }
        } //immittanceMeasurement

        /// <summary>
        /// Needs a non-null measurement. It traces the left action id if there is one, otherwise
        /// the right one, otherwise "[Empty]", and then raises DataChanged.
        /// </summary>
        internal void OnDataChanged()
        {
            if (this.ImmittanceMeasurement.ActionL != null)
            {
                OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name + " " +
                    this.ImmittanceMeasurement.ActionL.ActionData.ActionId.ToString());
            }
            else if (this.ImmittanceMeasurement.ActionR != null)
            {
                OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name + " " +
                     this.ImmittanceMeasurement.ActionR.ActionData.ActionId.ToString());
            }
            else
            {
                OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name + " [Empty]");
            }
            if (this.DataChanged != null)
            {
                this.DataChanged(this, new EventArgs());
            }
        } //OnDataChanged

        public event EventHandler DataChanged;

        /// <summary>
        /// Shortcut to the shared notification engine instance.
        /// </summary>
        public NotificationEngine NotificationEngine
        {
            get { return Plugin.Immittance.Logic.NotificationEngine.Instance; }
        }

        public Device Device
        {
            get { return this.device; }
        }

        #endregion // Properties and backing fields

        #region Methods

        /// <summary>
        /// Whether action can be used to edit actionL and actionR
        /// </summary>
        /// <returns></returns>
        public bool VerifyDataIsWritable()
        {
            // Needs a loaded measurement and asks it about the ear currently active in native.
            return this.ImmittanceMeasurement.CanBeWriteable(this.Ear);
        }

        /// <summary>
        /// Creates the measurement when none is loaded, which raises DataChanged through the
        /// setter. Otherwise it replaces only the ears that are passed in, so a null argument keeps
        /// that ear's current action.
        /// </summary>
        private void LoadData(Action actionL, Action actionR)
        {
            if (this.ImmittanceMeasurement == null)
            {
                this.ImmittanceMeasurement = new ImmittanceMeasurement(actionL, actionR);
            }
            else
            {
                if (actionL != null)
                {
                    this.ImmittanceMeasurement.ActionL = actionL;
                }
                if (actionR != null)
                {
                    this.ImmittanceMeasurement.ActionR = actionR;
                }
            }
        }

        /// <summary>
        /// Reads both ears from native and stamps their action ids. When no measurement is open for
        /// write, it opens the new measurement for write and adopts it. When one is already open,
        /// it sends refresh and description notifications for both ears and then copies the actions
        /// into the existing object.
        /// </summary>
        private void EditNativeData()
        {
            OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name);

            try
            {
                ImmittanceMeasurement newImmittanceMeasurement;
                try
                {
                    // An InvalidOperationException here is taken to mean that native holds no ear
                    // data; the method then returns without changing anything.
                    newImmittanceMeasurement = GetMeasurementFromNative();
                }
                catch (InvalidOperationException)
                {
                    // No eardata in native
                    return;
                }
                SetActionId(newImmittanceMeasurement);

                // if we are to leave the Immittance plugin do not call OpenForWrite until the
                // measurement has started again
                if (this._immittanceMeasurement == null || !this._immittanceMeasurement.OpenedForWrite)
                {
                    // Both markers are raised so that the action-change callbacks caused by the
                    // open are treated as the service's own and skip the audiogram lookup.
                    ++this.thisIsOurOwnChange;
                    openingForWrite = true;
                    try
                    {
                        OdsTrace.Instance.WriteInfo("ImmittanceMeasurement contains data, let's OpenForWrite");
                        newImmittanceMeasurement.OpenForWrite();
                        // The new measurement is adopted only after OpenForWrite returns. If the
                        // open fails, the previous measurement stays in place.
                        this.ImmittanceMeasurement = newImmittanceMeasurement;
                    }
                    finally
                    {
                        openingForWrite = false;
                        if (this.thisIsOurOwnChange > 0)
                        {
                            --this.thisIsOurOwnChange;
                        }
                        else
                        {
                            this.thisIsOurOwnChange = 0;
                        }
                    }
                }
                else
                {
                    // Save left ear and right ear actions
                    RefreshImmittanceCommand saveImmittanceLeftCommand =
                        new RefreshImmittanceCommand(newImmittanceMeasurement, EarStates.Left);
                    RefreshImmittanceCommand saveImmittanceRightCommand =
                        new RefreshImmittanceCommand(newImmittanceMeasurement, EarStates.Right);

                    ChangeActionDescriptionNotification changeMeasurementDescriptionLeftNotification =
                        new ChangeActionDescriptionNotification(newImmittanceMeasurement.ActionL.ActionData);
                    ChangeActionDescriptionNotification changeMeasurementDescriptionRightNotification =
                        new ChangeActionDescriptionNotification(newImmittanceMeasurement.ActionR.ActionData);

                    // The notifications are sent before the actions are swapped, so they work on
                    // the new measurement object rather than the stored one.
                    ++this.thisIsOurOwnChange;
                    try
                    {
                        NotificationEngine.Instance.Execute(saveImmittanceLeftCommand);
                        NotificationEngine.Instance.Execute(saveImmittanceRightCommand);
                        NotificationEngine.Instance.Execute(changeMeasurementDescriptionLeftNotification);
                        NotificationEngine.Instance.Execute(changeMeasurementDescriptionRightNotification);

                        // The data modified is transfered to the action
                        this.ImmittanceMeasurement.ActionL = newImmittanceMeasurement.ActionL;
                        this.ImmittanceMeasurement.ActionR = newImmittanceMeasurement.ActionR;
                    }
                    finally
                    {
                        if (this.thisIsOurOwnChange > 0)
                        {
                            --this.thisIsOurOwnChange;
                        }
                        else
                        {
                            this.thisIsOurOwnChange = 0;
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        } //EditNativeData

        /// <summary>
        /// Reserve the date and time for each newly created ImpedanceAction 
        /// when the Immittance module is already in an editable state
        /// or when a measurement is completed
        /// </summary>
        /// <param name="newImmittanceMeasurement"></param>
        private void SetActionId(ImmittanceMeasurement newImmittanceMeasurement)
        {
            // Keeps the current action ids when the loaded measurement has both ears and is
            // neither write-protected nor in use, so repeated reads during an editable session
            // keep the same identity. Otherwise both ears get one shared timestamp; for example, a
            // read at 10:00:00 gives both ids 10:00:00.
            if (this._immittanceMeasurement != null &&
                this._immittanceMeasurement.ActionL != null &&
                this._immittanceMeasurement.ActionR != null &&
                !((IMeasurement)this._immittanceMeasurement).WriteProtected &&
                !((IMeasurement)this._immittanceMeasurement).InUse)
            {
                newImmittanceMeasurement.ActionL.ActionData.ActionId = this._immittanceMeasurement.ActionL.ActionData.ActionId;
                newImmittanceMeasurement.ActionR.ActionData.ActionId = this._immittanceMeasurement.ActionR.ActionData.ActionId;
            }
            else
            {
                System.DateTime commonDateTime = System.DateTime.Now;
                newImmittanceMeasurement.ActionL.ActionData.ActionId =
                    new Modules.MeasurementMetaData.Interface.ActionId(
                        (DataType)DataType.ImpedanceLeft, commonDateTime);
                newImmittanceMeasurement.ActionR.ActionData.ActionId =
                    new Modules.MeasurementMetaData.Interface.ActionId(
                        (DataType)DataType.ImpedanceRight, commonDateTime);
            }
        }

        /// <summary>
        /// Replaces the measurement with what native currently holds. Unlike EditNativeData, it
        /// does not catch InvalidOperationException.
        /// </summary>
        internal void UpdateMeasurementFromNative()
        {
            this.ImmittanceMeasurement = GetMeasurementFromNative();
        }

        /// <summary>
        /// 1. Get left ear action and right ear action from native.
        /// 2. Form a new impedance measurement based on them.
        /// 3. leftEarActionGroup and right are both set to date that the instrument was used
        /// </summary>
        /// <returns></returns>
        internal ImmittanceMeasurement GetMeasurementFromNative()
        {
            // Pending window messages are processed before native is queried. Both ids are then
            // rebuilt from the left action's time and a fixed module id, and both ActionGroups are
            // set to that same time.
            OdsTrace.Instance.WriteInfo(MethodBase.GetCurrentMethod().Name);

            IAction actionLNative = null;
            IAction actionRNative = null;

            System.Windows.Forms.Application.DoEvents();

            FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.Instance().GetNativeActions(
                out actionLNative, out actionRNative);

            actionLNative.ActionData.ActionId = new Modules.MeasurementMetaData.Interface.ActionId(
                (DataType)DataType.ImpedanceLeft, actionLNative.ActionData.ActionId.DateTime);
            // The right ear also takes the left action's time, so the two ears always share one
            // timestamp and one group.
            actionRNative.ActionData.ActionId = new Modules.MeasurementMetaData.Interface.ActionId(
                (DataType)DataType.ImpedanceRight, actionLNative.ActionData.ActionId.DateTime);

            // Every action read from native is tagged with this fixed module id.
            actionLNative.ActionData.ModuleId = 9651;
            actionRNative.ActionData.ModuleId = 9651;

            actionLNative.ActionData.ActionGroup = actionRNative.ActionData.ActionGroup
                = actionLNative.ActionData.ActionId.DateTime;

            return new ImmittanceMeasurement((Action)actionLNative, (Action)actionRNative);
        }

        /// <summary>
        /// Handles a stored action reported by the host. Calls made off the synchronization thread
        /// are ignored, and a null action throws. Unless the change is one of the service's own, it
        /// may disconnect native, loads the reported ear and pushes it to native. Outside an
        /// open-for-write, it then refreshes the related audiogram.
        /// </summary>
        public void ActionChanged(IAction action)
        {
            if (this.synchronizationObject != null && this.synchronizationObject.InvokeRequired)
            {
                return;
            }
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            if (this.thisIsOurOwnChange == 0)
            {
                // A different action object for an ear, arriving while the measurement is not open
                // for write, means another part of the host edited impedance data. In that case
                // native is disconnected before the new data is loaded.
                if (IsImpedanceLeft(action.ActionData) &&
                    this._immittanceMeasurement != null &&
                    !object.ReferenceEquals(this._immittanceMeasurement.ActionL, action) &&
                    !this._immittanceMeasurement.OpenedForWrite)
                {
                    // Someone else has launched a new action behind our back, disconnect from native
                    OdsTrace.Instance.WriteInfo("Disconnect because the immittance measurement has been edited by another plugin");
                    ExternalDisconnect();
                }

                if (IsImpedanceRight(action.ActionData) &&
                    this._immittanceMeasurement != null &&
                    !object.ReferenceEquals(this._immittanceMeasurement.ActionR, action) &&
                    !this._immittanceMeasurement.OpenedForWrite)
                {
                    // Someone else has launched a new action behind our back, disconnect from native
                    OdsTrace.Instance.WriteInfo("Disconnect because the immittance measurement has been edited by another plugin");
                    ExternalDisconnect();
                }

                if (IsImpedanceLeft(action.ActionData))
                {
                    // Only the reported ear is replaced; the other ear's action stays as it is.
                    LoadData(new ImpedanceAction(action.ActionData, action.MeasurementData), null);
                    try
                    {
                        bool writeProtected = ((IMeasurement)this.ImmittanceMeasurement).WriteProtected ||
                                              ((IMeasurement)this.ImmittanceMeasurement).InUse;

                        FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.Instance().SetNativeAction(
                            this._immittanceMeasurement.ActionL, this.referencedAudiogram,
                            EarStates.Left, writeProtected);
                    }
                    catch (Exception ex)
                    {
                        // Failures while pushing to native are shown in a dialog instead of being
                        // thrown.
                        Diagnostics.ExceptionHandler.ShowExceptionDialog(ex, true);
                    }
                }

                if (IsImpedanceRight(action.ActionData))
                {
                    LoadData(null, new ImpedanceAction(action.ActionData, action.MeasurementData));
                    try
                    {
                        bool writeProtected = ((IMeasurement)this.ImmittanceMeasurement).WriteProtected ||
                                              ((IMeasurement)this.ImmittanceMeasurement).InUse;

                        FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.Instance().SetNativeAction(
                            this._immittanceMeasurement.ActionR, this.referencedAudiogram,
                           EarStates.Right, writeProtected);
                    }
                    catch (Exception ex)
                    {
                        Diagnostics.ExceptionHandler.ShowExceptionDialog(ex, true);
                    }
                }
            }

            // Skipped while EditNativeData is opening for write, because those callbacks come from
            // this service.
            if (!this.openingForWrite)
            {
                this.referencedAudiogram = this.FindRelatedAudiogram(this.ImmittanceMeasurement);

                // If no stored audiogram matches by date, an audiogram that is being reported
                // right now becomes the reference.
                if (this.referencedAudiogram == null)
                {
                    if (action.ActionData.ActionId.DataType == DataType.AudiogramAction200)
                    {
                        this.referencedAudiogram = new AudiogramAction(action.ActionData,
                            action.MeasurementData);
                    }
                }

                if (this.referencedAudiogram != null)
                {
                    try
                    {
                        FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.Instance().SetRelatedAudiogram(
                            this.referencedAudiogram);
                    }
                    catch (Exception ex)
                    {
                        Diagnostics.ExceptionHandler.ShowExceptionDialog(ex, true);
                    }
                }
            }
        }

        /// <summary>
        /// Disconnects native through the facade; callers do this when the plugin is deactivated, a
        /// new action is refused, or data was edited elsewhere.
        /// </summary>
        private void ExternalDisconnect()
        {
            OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name);

            FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.Instance().ExternalDisconnect();
        }

        /// <summary>
        /// Compares only the data type in the action id.
        /// </summary>
        private static bool IsImpedanceLeft(Modules.MeasurementMetaData.Interface.ActionData data)
        {
            return data.ActionId.DataType == DataType.ImpedanceLeft;
        }

        private static bool IsImpedanceRight(Modules.MeasurementMetaData.Interface.ActionData data)
        {
            return data.ActionId.DataType == DataType.ImpedanceRight;
        }

        /// <summary>
        /// Either impedance type clears the write status of the whole measurement, since both ears
        /// share one object. Other types are ignored, and a null array throws.
        /// </summary>
        public void EditingEnded(DataType[] dataTypes)
        {
            foreach (DataType dataType in dataTypes)
            {
                if (dataType == DataType.ImpedanceLeft)
                {
                    if (this.ImmittanceMeasurement != null)
                    {
                        this.ImmittanceMeasurement.SetWriteStatus = false;
                    }
                }

                if (dataType == DataType.ImpedanceRight)
                {
                    if (this.ImmittanceMeasurement != null)
                    {
                        this.ImmittanceMeasurement.SetWriteStatus = false;
                    }
                }
            }
        }

        /// <summary>
        /// User clicks 'new impedance action' button ( start -> new session -> another session -> new session)
        /// 1. At the time of those clicks, if the device is physically connected, then the create a new action.
        /// 2. If the device is disconnected, then create a 'local' only(not do new action over native)
        /// </summary>
        public void NewSession()
        {
            this.editingEnding = true;
            try
            {
                if (this.currentConnectionState == ConnectionStates.Connected)
                {
                    // Set before the new action is created; a later connect or disconnect callback
                    // clears it.
                    connecting = true;
                    bool localOnly = !FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.Instance().IsConnected();
                    this.CreateNewAction(localOnly);
                }
            }
            catch (Exception ex)
            {
                Diagnostics.ExceptionHandler.ShowExceptionDialog(ex, true);
            }
            finally
            {
                this.editingEnding = false;
            }
        }

        /// <summary>
        /// Asks native for a new action. When localOnly is true, the new action is not created on
        /// the device.
        /// </summary>
        private void CreateNewAction(bool localOnly)
        {
            this.tmImpLogic.NewAction(null, null, localOnly);
        }

        /// <summary>
        /// Update the local impedance measurement first, then send it out
        /// </summary>
        /// <returns>impedance left action and impedance right action</returns>
        public IAction[] GetActionsForExport()
        {
            // If nothing is loaded yet, data is first pulled from the host and native. Actions are
            // exported only while the measurement is not open for write. Each exported action gets
            // a clone of its ActionData but shares the original MeasurementData.
            OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name);
            int resultCount = 0;
            IAction impedanceLeft = null;
            IAction impedanceRight = null;

            if (this.ImmittanceMeasurement == null)
            {
                // if we do not have the ImmittanceMeasurement yet query for a result
                PushKernelDataToNative();
                UpdateMeasurementFromNative();
            }
            // do we already have an immittance measurement?
            if (this.ImmittanceMeasurement != null)
            {
                // check whether the immittance session is still open for editing from native
                // opened for write means e.g. immittance TM reset was pressed
                if (!this.ImmittanceMeasurement.OpenedForWrite)
                {
                    // The cast to object makes this a plain reference check, bypassing any ==
                    // operator defined on the action type.
                    if ((object)this.ImmittanceMeasurement.ActionL != null)
                    {
                        impedanceLeft = new Plugin.Immittance.Data.ImpedanceAction(
                          (Modules.MeasurementMetaData.Interface.ActionData)this.ImmittanceMeasurement.ActionL.ActionData.Clone(),
                          this.ImmittanceMeasurement.ActionL.MeasurementData);
                        resultCount++;
                    }
                    if ((object)this.ImmittanceMeasurement.ActionR != null)
                    {
                        impedanceRight = new Plugin.Immittance.Data.ImpedanceAction(
                           (Modules.MeasurementMetaData.Interface.ActionData)this.ImmittanceMeasurement.ActionR.ActionData.Clone(),
                          this.ImmittanceMeasurement.ActionR.MeasurementData);
                        resultCount++;
                    }
                }
            }

            // The array is sized by the first pass and filled by the second, left before right.
            // For example, when only the right ear exists the result is a one-element array
            // holding the right action.
            IAction[] resultActions = new IAction[resultCount];

            resultCount = 0;
            if (impedanceLeft != null)
            {
                resultActions[resultCount++] = impedanceLeft;
            }

            if (impedanceRight != null)
            {
                resultActions[resultCount++] = impedanceRight;
            }

            return resultActions;
        }

        /// <summary>
        /// Update the local impedance measurement first, then send it out
        /// </summary>
        /// <returns>impedance left action, impedance right action and optionally the related audiogram</returns>
        public IAction[] GetActionsForPrint()
        {
            // Unlike export, this includes actions even while the measurement is open for write,
            // and it falls back to the host's data when nothing is loaded. The result holds left,
            // right and then the related audiogram, so it has at most three entries.
            OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name);

            int resultCount = 0;
           
            IAction impedanceLeft     = null;
            IAction impedanceRight    = null;
            
            if (this.ImmittanceMeasurement == null)
            {
                 // if we do not have the ImmittanceMeasurement yet query for a result
                PushKernelDataToNative();
                UpdateMeasurementFromNative();
            }

            ImmittanceMeasurement nativeImmittanceMeasurement;
            if (this.ImmittanceMeasurement != null)
            {
                nativeImmittanceMeasurement = this.ImmittanceMeasurement;
            }
            else
            {
                // This runs only if loading above still left the measurement null.
                nativeImmittanceMeasurement = GetActionFromKernel();
            }
            if (nativeImmittanceMeasurement != null)
            {
                if (nativeImmittanceMeasurement.ActionL != null)
                {
                    impedanceLeft = new Plugin.Immittance.Data.ImpedanceAction(
                      (Modules.MeasurementMetaData.Interface.ActionData)nativeImmittanceMeasurement.ActionL.ActionData.Clone(),
                      nativeImmittanceMeasurement.ActionL.MeasurementData);
                    resultCount++;
                }
                if (nativeImmittanceMeasurement.ActionR != null)
                {
                    impedanceRight = new Plugin.Immittance.Data.ImpedanceAction(
                       (Modules.MeasurementMetaData.Interface.ActionData)nativeImmittanceMeasurement.ActionR.ActionData.Clone(),
                      nativeImmittanceMeasurement.ActionR.MeasurementData);
                    resultCount++;
                }
            }

            // The audiogram is looked up even when there is no impedance data; in that case
            // DateTime.Now is the reference date.
            Action audiogramAction = FindRelatedAudiogram(nativeImmittanceMeasurement);
            if (audiogramAction != null)
            {
                resultCount++;
            }

            IAction[] resultActions = new IAction[resultCount];

            resultCount = 0;
            if (impedanceLeft != null)
            {
                resultActions[resultCount++] = impedanceLeft;
            }

            if (impedanceRight != null)
            {
                resultActions[resultCount++] = impedanceRight;
            }

            if (audiogramAction != null)
            {
                resultActions[resultCount++] = audiogramAction;
            }

            return resultActions;
        }

        /// <summary>
        /// Gets the XML either from a TAudioSession in the Aud200_13 format or from
        /// XmlMeasurementData; any other type makes the cast fail. The XML is read into the
        /// Aud200_12XML session and the data version is logged. The result is returned as a clone
        /// in the Aud200_2 form, reached by casting through Aud200_12.
        /// </summary>
        private static object ConvertPublicData(object publicData)
        {
            string xmlData = null;
            BriteMex.Data.Audiogram.Aud200_13.TAudioSession session13 = publicData as BriteMex.Data.Audiogram.Aud200_13.TAudioSession;
            if (session13 != null)
            {
                xmlData = session13.XmlData;
            }
            else
            {
                xmlData = ((Modules.XmlActionSerializer.Interface.XmlMeasurementData)publicData).XmlData;
            }

            BriteMex.Data.Audiogram.Aud200_12XML.TAudioSession session12XML = 
                GenericXmlSerializer.XmlStringToObject<BriteMex.Data.Audiogram.Aud200_12XML.TAudioSession>(xmlData);

            OdsTrace.Instance.WriteVerbose(string.Format("AudioMeasurement.FromNoah XML Data version {0} received",
                session12XML.XmlDataVersion));

            publicData = ((BriteMex.Data.Audiogram.Aud200_2.TAudioSession)(BriteMex.Data.Audiogram.Aud200_12.TAudioSession)session12XML).Clone();
            return publicData;
        }

        /// <summary>
        /// Restore my internal structure from Noah
        /// </summary>
        /// <param name="noahMeasurementData"></param>
        /// <returns></returns>
        public IAction FromNoah(NoahAction noahMeasurementData)
        {
            // Audiogram actions of format 200 or 100 become AudiogramAction objects; any other
            // action is handed to ImmittanceMeasurement.FromNoah. A null argument throws.
            OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name);

            if (noahMeasurementData == null)
            {
                throw new ArgumentNullException("noahMeasurementData");
            }

            if (IsAud200(noahMeasurementData.ActionData) || IsAud100(noahMeasurementData.ActionData))
            {
                object audiogram = noahMeasurementData.PublicData;
                // Only public data with this module, format and extension combination is converted
                // before being wrapped.
                if (noahMeasurementData.ActionData.ModuleId == 9651 &&
                    noahMeasurementData.ActionData.Format == 200 &&
                    noahMeasurementData.ActionData.FormatExt == 13)
                {
                    audiogram = ConvertPublicData(audiogram);
                }

                return new AudiogramAction(noahMeasurementData.ActionData, audiogram);
            }
            else
            {
                return ImmittanceMeasurement.FromNoah(noahMeasurementData);
            }
        }

        /// <summary>
        /// Convert to a NoahAction (ActionData + PublicData)
        /// </summary>
        /// <param name="action">The Left or Right impedance action that shall be converted</param>
        public NoahAction ToNoah(IAction action)
        {
            // Only impedance actions are converted: the measurement data is split into public data
            // and a second data object, and native is marked as saved. For any other type it
            // returns null and SetSaved is not called. A null argument throws.
            OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name);

            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            if (IsImpedanceLeft(action.ActionData))
            {
                object publicDataLeft;
                object action1Data;

                ImpedanceAction.ToNoah(
                    (ICloneable)action.MeasurementData,
                    out publicDataLeft,
                    out action1Data);

                OdsTrace.Instance.WriteVerbose("Setting action as saved");
                tmImpLogic.SetSaved();

                return new NoahAction(action.ActionData,
                    publicDataLeft,
                    action1Data);
            }

            if (IsImpedanceRight(action.ActionData))
            {
                object publicDataRight;
                object action1Data;

                ImpedanceAction.ToNoah(
                    (ICloneable)action.MeasurementData,
                    out publicDataRight,
                    out action1Data);

                OdsTrace.Instance.WriteVerbose("Setting action as saved");
                tmImpLogic.SetSaved();

                return new NoahAction(action.ActionData,
                    publicDataRight,
                    action1Data);
            }

            return null;
        }

        /// <summary>
        /// Change connection state: connect to device or disconnect
        /// </summary>
        public ConnectionStates ConnectionState
        {
            get
            {
                return this.currentConnectionState;
            }
            set
            {
                // Asking for Connected while the facade has no connection first resets the field
                // to NotConnected, so the compare below always sees a change. For example, if the
                // state is already Connected but the facade is disconnected, a new connection
                // attempt still runs.
                if (value == ConnectionStates.Connected && !FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.Instance().IsConnected())
                {
                    currentConnectionState = ConnectionStates.NotConnected;
                }

                if (this.currentConnectionState != value)
                {
                    this.currentConnectionState = value;

                    // Disconnecting processes pending messages, stores NotConnected in the setup
                    // and tells the facade to disconnect.
                    if (value == ConnectionStates.NotConnected)
                    {
                        // The device might not have finished connecting yet, so don't wait.
                        System.Windows.Forms.Application.DoEvents();

                        // Update Settings
                        MeasurementSetupFacade.Instance.ConnectionState = ConnectionStates.NotConnected;
                        FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.Instance().ConnectionState(false);
                    }
                    else if (value == ConnectionStates.Connected)
                    {
                        
                        try
                        {
                            bool serialNumberIsValid = false;

                            Data.DeviceConfiguration deviceConfiguration =
                                SettingsManager.ConfigurationSettings.DeviceConfiguration;

                            // _demodevice_ is an anonymous device for demo mode
                            if (deviceConfiguration.SelectedDevice.ComPort == "DEMO")
                            {
                                serialNumberIsValid = true;
                            }

                            LicenseValidator licenseValidator = new LicenseValidator();
                            if (serialNumberIsValid ||
                                licenseValidator.ValidateSerialNumber(deviceConfiguration.SelectedDevice.SerialNumber))
                            {// The device might not have finished connecting yet, so don't wait.
                                System.Windows.Forms.Application.DoEvents();

                                // Set before the facade is asked to connect, so callbacks that
                                // arrive in the meantime do not read native data.
                                connecting = true;
                                FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.Instance().ConnectionState(true);

                                // Save Device settings
                                MeasurementSetupFacade.Instance.ConnectionState = ConnectionStates.Connected;
                            }
                            else
                            {
                                // A serial number that fails validation falls back to
                                // NotConnected. This call does nothing while editingEnding is set,
                                // but the setup below is still updated.
                                SetConnectionState(ConnectionStates.NotConnected);
                                // Update Session settings
                                MeasurementSetupFacade.Instance.ConnectionState = ConnectionStates.NotConnected;
                            }
                        }
                        catch (BriteMex.License.DeviceLicenseException)
                        {
                            // A license exception shows a warning; any other exception shows the
                            // error dialog. Both paths end in NotConnected.
                            BriteMex.Diagnostics.ExceptionHandler.ShowWarningDialog(ResourceStrings.InvalidLicense, System.Windows.Forms.MessageBoxButtons.OK);
                            
                            SetConnectionState(ConnectionStates.NotConnected);
                            // Update Settings
                            MeasurementSetupFacade.Instance.ConnectionState = ConnectionStates.NotConnected;
                        }
                        catch (Exception ex)
                        {
                            Diagnostics.ExceptionHandler.ShowExceptionDialog(ex, true);
                            SetConnectionState(ConnectionStates.NotConnected);
                            // Update Settings
                            MeasurementSetupFacade.Instance.ConnectionState = ConnectionStates.NotConnected;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the field without contacting the facade and broadcasts the change. It is ignored
        /// while NewSession is running.
        /// </summary>
        public void SetConnectionState(Plugin.ConnectionStates newState)
        {
            // If we are editing the session and not the measurement, exit.
            if (this.editingEnding)
            {
                return;
            }
            this.currentConnectionState = newState;
            this.NotificationEngine.Execute(new ConnectionStateChangedNotification());
        }

        public IxbeVel.MeasurementMetaData.Interface.Actors Actors
        {
            get
            {
                // Loads the actors from the host only while the cache equals Actors.Empty, and
                // then sends them to native.
                if (actors == IxbeVel.MeasurementMetaData.Interface.Actors.Empty)
                {
                    GetGlobalValueNotification notification = new GetGlobalValueNotification(BriteMex.Plugin.GlobalValue.Actors);
                    Plugin.Immittance.Logic.NotificationEngine.Instance.Execute(notification);
                    this.actors = (IxbeVel.MeasurementMetaData.Interface.Actors)notification.Value;
                    SetNativeActors(actors);
                }

                string firstName, middleName, lastName;
                DateTime birthday;
                MSSCommon.enumGender gender;                

                // Every read overwrites the cached client with native's client info, keeping the
                // client Id, and replaces the user initials. So the getter changes the cache as
                // well as returning it.
                tmImpLogic.GetClientInfo(out firstName, out middleName, out lastName, out birthday, out gender);
                
                // The birthday is stored as DateTime.ToString() text in the current culture, and
                // gender is converted through short.
                Modules.MeasurementMetaData.Interface.Client newClient = new Modules.MeasurementMetaData.Interface.Client(
                    actors.Client.Id, lastName, firstName, birthday.ToString(), (Modules.MeasurementMetaData.Interface.Gender)(short)gender);

                this.actors.Client = newClient;

                string userInitials;
                tmImpLogic.GetUserInfo(out userInitials);
                this.actors.UserInitials = userInitials;
                
                return actors;
            }
            set
            {
                // Native is updated only when the new value differs from the cached one.
                if (actors != value)
                {
                    this.actors = value;
                    SetNativeActors(actors);
                }
            }
        }

        /// <summary>
        /// Apply the actors to the native.
        /// </summary>
        /// <param name="actors"></param>
        private void SetNativeActors(IxbeVel.MeasurementMetaData.Interface.Actors actors)
        {
            // An empty birth date, or one that DateTime.TryParse cannot read, is sent as
            // DateTime.MinValue. The middle name is always sent empty, and gender is converted
            // through short.
            DateTime dateOfBirth = new DateTime();
            // An empty birth date, or one that DateTime.TryParse cannot read, is sent as
            // MinValue.
            if (String.IsNullOrEmpty(actors.Client.BirthDate) || !DateTime.TryParse(actors.Client.BirthDate, out dateOfBirth))
            {
                dateOfBirth = DateTime.MinValue;
            }

            this.tmImpLogic.SetClientInfo(actors.Client.FirstName, "", actors.Client.LastName,
                dateOfBirth,
                (MSSCommon.enumGender)(short)actors.Client.Gender);

            this.tmImpLogic.SetUserInfo(actors.UserInitials);
        }

        /// <summary>
        /// Converts native's active-ear selection; any other value gives default(EarStates).
        /// </summary>
        public EarStates Ear
        {
            get
            {
                switch (FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.Instance().GetActiveEar())
                {
                    case MSSCommon.TEarSelection.TE_RIGHT: return EarStates.Right;
                    case MSSCommon.TEarSelection.TE_LEFT: return EarStates.Left;
                    case MSSCommon.TEarSelection.TE_BOTH: return EarStates.Both;
                    case MSSCommon.TEarSelection.TE_NONE: return EarStates.None;
                    default: return default(EarStates);
                }
            }
        }

        /// <summary>
        /// Both audiogram checks require the AudiogramAction200 data type and differ only in the
        /// Format they accept, 200 here and 100 below.
        /// </summary>
        private static bool IsAud200(Modules.MeasurementMetaData.Interface.ActionData data)
        {
            if (data.Format == 200)
            {
                return data.ActionId.DataType == DataType.AudiogramAction200;
            }
            return false;
        }

        private static bool IsAud100(Modules.MeasurementMetaData.Interface.ActionData data)
        {
            if (data.Format == 100)
            {
                return data.ActionId.DataType == DataType.AudiogramAction200;
            }
            return false;
        }

        /// <summary>
        /// Creates a new native action, which is local-only when the facade has no connection. The
        /// measurement field is then cleared directly, bypassing the setter, so the next export,
        /// print or change of ActiveTestModality loads the data again.
        /// </summary>
        public void Reset()
        {
            bool localOnly = !FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.Instance().IsConnected();
            this.CreateNewAction(localOnly);
            this._immittanceMeasurement = null;
        }

        #endregion
    }
}
