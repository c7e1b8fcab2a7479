using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using IxbeVel.MeasurementMetaData.Interface;
using MSSCommon;
using NorsaVel.NoahDataTypeCodes;
using System.Drawing;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Immittance.ActiveXViews;
using BriteMex.Plugin.Immittance.FrameWorkFacadeAdapter;
using BriteMex.Plugin.Immittance.ImmittanceSettings;
using BriteMex.Plugin.Immittance.Logic;
using IAttachSettings = BriteMex.Plugin.Immittance.ImmittanceSettings.IAttachSettngs;
using BriteMex.Utility;
using BriteMex.Plugin.Immittance.Data.DeviceControl;
using BriteMex.Plugin.Immittance.UI.Forms;
using BriteMex.Plugin.Immittance.UI;
using ImpLogicFactory = BriteMex.Plugin.Immittance.ImpLogicFactory;
using System.ComponentModel;
using System.IO;

namespace BriteMex.Plugin.Immittance
{
    /// <summary>
    /// Exposes ohw
    /// </summary>
    [ToolboxBitmap(typeof(ImmittancePlugin), "res.BriteMex.Plugin.Immittance.ImmittancePlugin.bmp")]
    [PluginMetaAttribute(typeof(ResourceStrings), "ImmittanceOTOflex", "ImmittanceOTOflexDescription", new string[] { "Immittance" }, "Imm")]
    public class ImmittancePlugin : IPlugin, IConfigurable, IViewOptions, IMeasurementSettings, IGeneralConfiguration, IDisposable, IForceMeasurementSettings, ImmittanceSettings.IAttachSettngs, ISupportTypeCache
    {
        // Signature used to marshal a notification onto the UI thread through
        // ISynchronizeInvoke.Invoke.
        private delegate void NotificationDelegate(INotification notification);


        #region Constructor & Destructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ImmittancePlugin"/> class.
        /// </summary>
        public ImmittancePlugin()
            : base()
        {
            // Init builds the native framework and registers handlers; any failure there makes the
            // constructor throw.
            this.Init();
        }


        /// <summary>
        /// Releases all resources used by the plugin.
        /// </summary>
        public void Dispose()
        {
            if (this._service != null)
            {
                // Unhooks the same handler that GetService attached, so the service stops calling
                // back into a disposed plugin.
                this._service.NotificationEngine.NotifyKernel -= new EventHandler<BriteMex.Plugin.EventArgs<BriteMex.Plugin.Immittance.Logic.NotificationEngine.NotificationEx>>(NotificationEngine_NotifyKernel);
            }
            BriteMex.Plugin.Immittance.Logic.Service.Dispose();
            this.Dispose(true);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Guards against a second run of the teardown sequence.
            if (this.disposed == false)
            {
                if (disposing)
                {
                    BriteMex.Diagnostics.OdsTrace.Instance.WriteInfo("Disposing BEGIN");
                    // Each teardown step has its own try/catch so that one failing step does not
                    // stop the later ones; failures are only traced.
                    try
                    {
                        // The native framework is destroyed before the logic and factory it was
                        // initialized with in Init.
                        this.myFrameworkFacade.DestroyNativeFrameWork();
                        BriteMex.Diagnostics.OdsTrace.Instance.WriteInfo("DestroyNativeFrameWork succeeded");
                    }
                    catch
                    {
                        BriteMex.Diagnostics.OdsTrace.Instance.WriteInfo("DestroyNativeFrameWork failed");
                    }
                    try
                    {
                        ImpLogicFactory.Instance().DestroyImpLogic();
                        BriteMex.Diagnostics.OdsTrace.Instance.WriteInfo("DestroyImpLogic succeeded");
                    }
                    catch
                    {
                        BriteMex.Diagnostics.OdsTrace.Instance.WriteInfo("DestroyImpLogic failed");
                    }
                    try
                    {
                        ImpLogicFactory.Instance().DestroyFactory();
                        BriteMex.Diagnostics.OdsTrace.Instance.WriteInfo("DestroyFactory succeeded");
                    }
                    catch
                    {
                        BriteMex.Diagnostics.OdsTrace.Instance.WriteInfo("DestroyFactory failed");
                    }
                    try
                    {
                        FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.TheDispose();
                        BriteMex.Diagnostics.OdsTrace.Instance.WriteInfo("FrameWorkFacadeAdapter.TheDispose succeeded");
                    }
                    catch
                    {
                        BriteMex.Diagnostics.OdsTrace.Instance.WriteInfo("FrameWorkFacadeAdapter.TheDispose failed");
                    }
                    this.myFrameworkFacade = null;
                    try
                    {
                        MenuContainer.TheDispose();
                        BriteMex.Diagnostics.OdsTrace.Instance.WriteInfo("MenuContainer.TheDispose succeeded");
                    }
                    catch
                    {
                        BriteMex.Diagnostics.OdsTrace.Instance.WriteInfo("MenuContainer.TheDispose failed");
                    }
                    // Unhooks the error handler added in Init; this runs before the view factory
                    // is disposed because it needs the factory instance.
                    TestModalityViewFactory.Instance().GetControlPanel().OnErrorRaised -= new AxControlPanel._IPanelCtrlEvents_OnErrorRaisedEventHandler(this.ImmittancePlugin_OnErrorRaised);
                    try
                    {
                        TestModalityViewFactory.TheDispose();
                        BriteMex.Diagnostics.OdsTrace.Instance.WriteInfo("TestModalityViewFactory.TheDispose() succeeded");
                    }
                    catch
                    {
                        BriteMex.Diagnostics.OdsTrace.Instance.WriteInfo("TestModalityViewFactory.TheDispose()");
                    }
                }
                this.disposed = true;
            }
        }
        #endregion

        #region IPlugin Members

        /// <summary>
        /// The method is called by the kernel, if the action that triggered the plugin activation was changed.
        /// </summary>
        /// <param name="action">The action, that has been changed.</param>
        public virtual void ActionChanged(IAction action)
        {
            this.Service.ActionChanged(action);
        }

        /// <summary>
        /// Gets or sets the active test modality.
        /// </summary>
        /// <value>The active test modality.</value>
        public ITestModality ActiveTestModality
        {
            get
            {
                return this.iActiveTestModality;
            }
            set
            {
                // A null modality marks the plugin inactive and clears the service's modality, but
                // iActiveTestModality keeps its previous value.
                if (value == null)
                {
                    this.Service.ActivePlugin = false;
                    this.Service.ActiveTestModality = value;
                    return;
                }
                this.Service.ActivePlugin = true;

                // Import legacy settings (if existing)
                if (SettingsManager.View.General.IsLegacyImported == false)
                {
                    LegacySettingsImporter.Import(this.GetSettingsPath(), this.mySettingsFacade);
                    SettingsManager.View.General.IsLegacyImported = true;
                }

                this.iActiveTestModality = value;
                // The native side is switched to the matching test order before the service and
                // the hosted view are updated.
                this.SetNativeActiveTestModality(value.GetType());
                this.Service.ActiveTestModality = value;
                // Reading FormView creates the modality view if needed so it can be parented to
                // the native framework view.
                Control v = ((ITestModalityUI)this.iActiveTestModality).FormView;
                this.myFrameworkFacade.SetParentWindowOnFrameworkView(v);
            }
        }

        private String GetSettingsPath()
        {
            GetGlobalValueNotification n = new GetGlobalValueNotification(GlobalValue.Application, null);
            this.Service.NotificationEngine.Execute(n);
            string path = (string)n.Value;
            // The returned path is the plugin subfolder of the application value. It is created
            // if missing, because the legacy import writes its files into it.
            path = Path.Combine(path, ResourceStrings.ImmittanceOTOflex);
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Sets the native active test modality.
        /// </summary>
        /// <param name="activeTestModalityType">Type of the active test modality.</param>
        private void SetNativeActiveTestModality(Type activeTestModalityType)
        {
            // Any modality type not listed below falls back to the normal test order.
            t_TMOrderID testorderid = t_TMOrderID.TMTestOrderNormal;
            if (activeTestModalityType == typeof(Threshold))
            {
                testorderid = t_TMOrderID.TMTestOrderThresholdMode;
            }
            else if (activeTestModalityType == typeof(Tymp))
            {
                testorderid = t_TMOrderID.TMTestOrderNormal;
            }
            else if (activeTestModalityType == typeof(Etfp))
            {
                testorderid = t_TMOrderID.TMTestOrderETFP;
            }
            else if (activeTestModalityType == typeof(Decay))
            {
                testorderid = t_TMOrderID.TMTestOrderDecayMode;
            }
            this.myFrameworkFacade.SetActiveTestModality(testorderid);
        }

        /// <summary>
        /// The Service is being informed about changes of the selected patient.
        /// </summary>
        /// <param name="actors">The actors.</param>
        /// <remarks>This method is called immediately after the plugin is loaded and before <see cref="IPlugin.ConnectionState"/> is being set. 
        /// If this information is not needed it may be safely ignored.</remarks>
        public virtual void ActorsChanged(Actors actors)
        {
            this.Service.Actors = actors;
        }


        #endregion

        #region Service

        private Service Service
        {
            get
            {
                if (this._service == null)
                {
                    this._service = this.GetService();
                }
                // The synchronization object is taken from the active modality's view the first
                // time one is available, so GUI notifications before that have no target.
                if (this._service.SynchronizationObject == null && this.ActiveTestModality != null)
                {
                    ISynchronizeInvoke synini = (ISynchronizeInvoke)((ITestModalityUI)this.ActiveTestModality).FormView;
                    this._service.SynchronizationObject = synini;
                }
                return this._service;
            }
        }

        private Service _service;
        private bool measurementSettingsRead = false;

        private Service GetService()
        {
            Service s = Service.Instance();
            s.NotificationEngine.NotifyKernel += new EventHandler<BriteMex.Plugin.EventArgs<BriteMex.Plugin.Immittance.Logic.NotificationEngine.NotificationEx>>(NotificationEngine_NotifyKernel);
            return s;
        }

        private void NotificationEngine_NotifyKernel(object sender, BriteMex.Plugin.EventArgs<BriteMex.Plugin.Immittance.Logic.NotificationEngine.NotificationEx> e)
        {
            // Posted notifications go out through PostNotification; others are sent synchronously,
            // and GUI ones are first moved to the view's thread.
            if (e.Value.Post)
            {
                this.OnPostNotification(e.Value.Notification);
            }
            else
            {
                if (e.Value.GuiNotification)
                {
                    this.OnSendSynchronizedNotification(e.Value.Notification);
                }
                else
                {
                    this.OnSendNotification(e.Value.Notification);
                }
            }
        }


        private void OnSendNotification(INotification notification)
        {
            if (notification == null) throw new ArgumentNullException("notification");

            if (this.SendNotification != null)
            {
                this.SendNotification(this, new NotificationEventArgs(notification));
            }
        }

        private void OnSendSynchronizedNotification(INotification notification)
        {
            if (notification == null) throw new ArgumentNullException("notification");

            if (this.SendNotification != null)
            {
                // Calls from a worker thread are marshalled to the UI thread and block until the
                // handlers return.
                if (this.Service.SynchronizationObject.InvokeRequired)
                {
                    this.Service.SynchronizationObject.Invoke(new NotificationDelegate(this.DoSendNotification), new object[] { notification });
                }
                else
                {
                    this.SendNotification(this, new NotificationEventArgs(notification));
                }
            }
        }

        private void DoSendNotification(INotification notification)
        {
            this.SendNotification(this, new NotificationEventArgs(notification));
        }

        private void OnPostNotification(INotification notification)
        {
            if (notification == null) throw new ArgumentNullException("notification");

            if (this.PostNotification != null)
            {
                this.PostNotification(this, new NotificationEventArgs(notification));
            }
        }


        #endregion


        #region IConfigurable Members
        /// <summary>
        /// Gets or sets the configuration.
        /// </summary>
        /// <value>The configuration.</value>
        public object Configuration
        {
            get
            {
                return SettingsManager.ConfigurationSettings;
            }
            set
            {
                // Values of any other type are ignored without an error.
                if (value is ConfigurationSettings)
                {
                    SettingsManager.ConfigurationSettings = (ConfigurationSettings)value;
                }
            }
        }


        #endregion

        #region IPersonalConfigurable Members
        /// <summary>
        /// Gets or sets the personal settings.
        /// </summary>
        /// <value>The personal settings.</value>
        public object PersonalSettings
        {
            get
            {
                // Personal settings are not supported: the getter always returns null and the
                // setter discards its value.
                return null;
            }
            set
            {
            }
        }


        #endregion


        #region IDeviceControllable Members

        /// <summary>
        /// Gets or sets the device connection state.
        /// </summary>
        /// <value>The device connection state.</value>
        /// <value>true, if the connection with the device is established; otherwise, false</value>
        /// <remarks>
        /// If the Plugin is device controllable, it may request the current connection state from the device.
        /// Otherwise the plugin is supposed to set the connection state, when it is called resp. when the device is started or stopped.
        /// </remarks>
        public ConnectionStates ConnectionState
        {
            get
            {
                return this.Service.ConnectionState;
            }
            set
            {
                this.Service.ConnectionState = value;
            }
        }


        #endregion


        #region ISaveable Members
        /// <summary>
        /// The kernel informs the plugin that the editing of an action has ended.
        /// </summary>
        /// <param name="dataTypes">The data types of the action data that may have been changed during editing.</param>
        /// <remarks>Call <see cref="CanEndEditing"/> before calling this method.</remarks>
        public virtual void EditingEnded(DataType[] dataTypes)
        {
            this.Service.EditingEnded(dataTypes);
        }

        /// <summary>
        /// The kernel asks the plugin weather it can end editing the current action.
        /// </summary>
        /// <returns>The result of the request</returns>
        /// <remarks>If the plugin returns <see cref="EndEditingResult.MayEnd" /> or <see cref="EndEditingResult.CancelEvaluation" />, EditingEnded will be called afterwards.
        /// If the plugin returns <see cref="EndEditingResult.MayNotEnd" />, the plugin has to notify the Kernel with the notification <see cref="NotificationLibrary.EndEditing" />, once editing can be ended.</remarks>
        public virtual EndEditingResult CanEndEditing()
        {
            // Always returns CancelEvaluation, so the kernel calls EditingEnded afterwards.
            return EndEditingResult.CancelEvaluation;
        }


        /// <summary>
        /// <para>Creates an action from the given noah measurement data by parsing the noah measurement data.</para>
        /// </summary>
        /// <param name="noahMeasurementData">The noah measurement data.</param>
        /// <returns>
        /// The action representing the noah measurement data.
        /// </returns>
        public virtual IAction FromNoah(NoahAction noahMeasurementData)
        {
            return this.Service.FromNoah(noahMeasurementData);
        }

        /// <summary>
        /// Returns the actions to export.
        /// </summary>
        /// <returns>The actions.</returns>
        /// <remarks>Typically the exporter has to export all done PTA test actions. 
        /// The plugin returns this actions in the current session.</remarks>
        public virtual IAction[] GetActionsForExport()
        {
            return this.Service.GetActionsForExport();
        }

        /// <summary>
        /// Returns all following actions to the specified <paramref name="action"/>.
        /// </summary>
        /// <returns>A list of items, each being an array of several actions. 
        /// One of these action is the action passed as argumant. 
        /// For further informations, see notes to the <see cref="IAction"/> interface.</returns>
        public virtual IAction[] GetActionsForPrinting()
        {
            return this.Service.GetActionsForPrint();
        }


        /// <summary>
        /// Gets the oto plugin wizard pages.
        /// </summary>
        /// <returns></returns>
        public virtual System.Windows.Forms.Control[] GetWizardPages()
        {
            // Page order is fixed: synchronization, device selection, then firmware update.
            var wizardPages = new System.Windows.Forms.Control[3];
            var syncPage = new SynchronizationWizardPage(HelpNamespaceProvider.HelpNamespace, HelpInfo.SyncSettingsWizardHelp);
            var ctrl = new DeviceController();
            ConfigurationSettings ts = SettingsManager.ConfigurationSettings;
            var detSelectPage = new DeviceSelection(ctrl, ts, HelpNamespaceProvider.HelpNamespace, HelpInfo.DeviceSelectionHelp);
            // These handlers are removed again when the page raises OnDetach; TestBtConnection
            // stays attached.
            detSelectPage.OnRequestDisconnect += this.ds_OnRequestDisconnect;
            detSelectPage.OnDetach += this.ds_OnDetach;
            detSelectPage.TestBtConnection += this.ds_TestBtConnection;
            var fwPage = new FirmwareUpdateWizardPage(HelpNamespaceProvider.HelpNamespace, HelpInfo.FirmwareUpgradeHelp, ts);
            wizardPages[0] = syncPage;
            wizardPages[1] = detSelectPage;
            wizardPages[2] = fwPage;
            return wizardPages;
        }

        private void ds_TestBtConnection(object sender, EventArgs<System.Windows.Forms.ContainerControl> e)
        {
        }
        public void WizardOpen(bool open)
        {
        }

        private void ds_OnDetach(object sender, System.EventArgs e)
        {
            ((DeviceSelection)sender).OnRequestDisconnect -= this.ds_OnRequestDisconnect;
            ((DeviceSelection)sender).OnDetach -= this.ds_OnDetach;
        }

        private void ds_OnRequestDisconnect(object sender, System.EventArgs e)
        {
            // Both the property and SetConnectionState are set to Disconnected.
            Service.Instance().ConnectionState = ConnectionStates.Disconnected;
            Service.Instance().SetConnectionState(ConnectionStates.Disconnected);
        }

        #endregion

        /// <summary>
        /// Gets the measurement device.
        /// </summary>
        /// <value>The measurement device.</value>
        public Device MeasurementDevice
        {
            get
            {
                return this.Service.Device;
            }
        }


        #region INotificationListener Members

        /// <summary>
        /// Notifications are recieved in this method.
        /// </summary>
        /// <param name="notification">The notification.</param>
        public virtual void Notify(INotification notification)
        {
        }

        /// <summary>
        /// Triggered when a post notification should be sent.
        /// </summary>
        public virtual event NotificationEventHandler PostNotification;


        #endregion

        #region ISaveable Members
        /// <summary>
        /// Prepare the specified action member for saving if needed.
        /// </summary>
        /// <param name="action">The action to prepare.</param>
        public virtual void PrepareForSaving(IAction action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
        }

        /// <summary>
        /// Triggered when a notification should be sent.
        /// </summary>
        public virtual event NotificationEventHandler SendNotification;


        #endregion

        /// <summary>
        /// Causes the active plugin to stop any measurement which is running.
        /// This plugin will stop the active measurement.
        /// </summary>
        public virtual void Stop()
        {
            this.myFrameworkFacade.DoStopAction();
        }

        #region INoahAdapter Member
        /// <summary>
        /// <para>Returns an Noah object for the specified action.</para>
        /// <para>If the plugin has ports configured the action has to be an test action!</para>
        /// </summary>
        /// <param name="action">The action that is to be used to generate the noah action.</param>
        /// <returns>
        /// A Noah action for the specified action argument.
        /// </returns>
        public virtual NoahAction ToNoah(IAction action)
        {
            return this.Service.ToNoah(action);
        }

        #endregion

        #region IViewOptions Members

        /// <summary>
        /// Gets or sets the view options.
        /// </summary>
        /// <value>The view options.</value>
        public object ViewOptions
        {
            get
            {
                return SettingsManager.View.General;
            }
            set
            {
                // A value of the wrong type is rethrown as an ImmittanceException; a null value
                // passes the cast.
                try
                {
                    SettingsManager.View.General = (GeneralSettings)value;
                }
                catch (InvalidCastException e)
                {
                    throw new ImmittanceException("ImmittancePlugin.ViewOptions Set could not convert viewOptions to GeneralSettings -" + e.InnerException);
                }
            }
        }

        object ISupportTypeCache.ViewOptions
        {
            get { return this.ViewOptions; }
        }

        #endregion

        #region IMeasurementSettings Members


        /// <summary>
        /// Gets or sets the measurement setup.
        /// </summary>
        /// <value>The measurement setup.</value>
        public object MeasurementSettings
        {
            get
            {
                // Offline the getter returns null and does not set measurementSettingsRead, so
                // later writes stay blocked.
                if (Service.Instance().ConnectionState != ConnectionStates.Online)
                {
                    return null;
                }
                measurementSettingsRead = true;
                return SettingsManager.Measurement.General;
            }
            set
            {
                try
                {
                    if (Service.Instance().ConnectionState != ConnectionStates.Online)
                    {
                        return;
                    }

                    if (measurementSettingsRead)
                    {
                        // The "as" cast never throws, so a value of the wrong type is stored as
                        // null and the catch below is never reached.
                        SettingsManager.Measurement.General = value as TMGeneralMeasurementSettings;
                    }
                }
                catch (InvalidCastException e)
                {
                    throw new ImmittanceException("ImmittancePlugin.MeasurementSettings Set could not convert measurementSettings to MeasurementSetup  -" + e.InnerException);
                }
            }
        }
        public object ForceMeasurementSettings
        {
            set
            {
                // This setter writes without waiting for a prior read; it still does nothing
                // unless online.
                if (Service.Instance().ConnectionState != ConnectionStates.Online)
                {
                    return;
                }
                else
                {
                    SettingsManager.Measurement.General = (TMGeneralMeasurementSettings)value;
                }
            }
        }

        object ISupportTypeCache.MeasurementSettings
        {
            get
            {
                return SettingsManager.Measurement.General;
            }
        }

        /// <summary>
        /// Creates the control panel.
        /// </summary>
        /// <returns></returns>
        private IntPtr CreateControlPanel()
        {
            IntPtr controlPanel = new IntPtr();
            try
            {
                // GetIUnknownForObject adds a reference, which the finally block releases before
                // the pointer is returned to the caller.
                controlPanel = Marshal.GetIUnknownForObject(TestModalityViewFactory.Instance().GetTMIUnknownPtr(TestModalityViewFactory.TestModalityTypes.ControlPanel));
                return controlPanel;
            }
            catch (Exception e)
            {
                // Only the message of the inner error is kept; its stack trace is lost.
                throw new ImmittanceException("Error creating control panel in Immittance.CreateControlPanel :" + e.Message);
            }
            finally
            {
                Marshal.Release(controlPanel);
            }
        }

        private IntPtr CreateLocalSettings()
        {
            return Marshal.GetIUnknownForObject(this.mySettingsFacade);
        }


        public virtual void AttachLocalSettings()
        {
            // GetIUnknownForObject adds a reference to the settings facade that is handed to the
            // native framework.
            IntPtr LSError = Marshal.GetIUnknownForObject(this.mySettingsFacade);
            this.myFrameworkFacade.AttachLocalSettings(LSError);
        }

        /// <summary>
        /// Attaches the measurement settings.
        /// </summary>
        public virtual void AttachMeasurementSettings()
        {
        }
        #endregion

        private void ImmittancePlugin_OnErrorRaised(object sender, AxControlPanel._IPanelCtrlEvents_OnErrorRaisedEvent e)
        {
            ExceptionHandler.ShowWarningDialog(ResourceStrings.ControlPanelError, MessageBoxButtons.OK);
        }

        private void Init()
        {
            // set the settings manager instance, i.e. assigns event hanlders
            SettingsManager ts = SettingsManager.Instance;
            // SettingsManager.Instance must be read first, because that creates the manager and
            // wires its handlers before the facade is used.
            this.mySettingsFacade = SettingsManager.SettingsFacade;

            // Setting the invariant culture (required for HTML files in the HTML help)
            HelpInfo.Culture = CultureInfo.InvariantCulture;

            // Get the current ui culture
            CultureInfo c = CultureInfo.CurrentUICulture;

            // create the native site.
            this.myFrameworkFacade = FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.Instance();
            // The native side gets the UI culture, while help HTML uses the invariant culture set
            // above.
            this.myFrameworkFacade.SetCulture(c.LCID);

            // initialize the ui controls.
            TestModalityViewFactory.Instance();

            // remember to unregister this event handler
            TestModalityViewFactory.Instance().GetControlPanel().OnErrorRaised += new AxControlPanel._IPanelCtrlEvents_OnErrorRaisedEventHandler(this.ImmittancePlugin_OnErrorRaised);
            // get the imp logic interface.
            IntPtr ILogic = ImpLogicFactory.Instance().ImpLogicIUnknown;

            try
            {
                // initialize the framework facade
                this.myFrameworkFacade.Initialize(c.LCID, ILogic, this.CreateLocalSettings(), this.CreateControlPanel());
            }
            catch (Exception e)
            {
                throw new ImmittanceException("Error Initializing Native Framework in ImmittancePlugin.Init() : " + e.Message);
            }
            // A default test order is set here until ActiveTestModality assigns the real one.
            this.myFrameworkFacade.SetActiveTestmodalityList();
            this.myFrameworkFacade.SetActiveTestModality(t_TMOrderID.TMTestOrderNormal);
        }

        #region Fields
        private ITestModality iActiveTestModality;
        private FrameWorkFacadeAdapter.FrameWorkFacadeAdapter myFrameworkFacade;
        private LocalSettingsFacade mySettingsFacade;
        private bool disposed;
        #endregion

        #region IPlugin Members

        /// <summary>
        /// Called when session is reset.
        /// </summary>
        public void MakeNewSession(bool loadingData)
        {
            this.Service.Reset();
        }

        #endregion
    }
}
