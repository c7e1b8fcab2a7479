using System;
using System.Diagnostics;
using System.Windows.Forms;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using BriteMex.Plugin.Rem.UI.Process;
using static BriteMex.Plugin.Rem.Types;

namespace BriteMex.Plugin.Rem
{
    /// <summary>
    /// The REM plug-in the kernel loads from plugins.config (sub-module 9654). It creates the REM
    /// service interface through the logic singleton, which the test modalities of this assembly
    /// share, and hands the kernel's calls on to it: the data exchange to its data handler, the
    /// configuration to its configuration, the control panel state to its runtime state. The
    /// service's notifications go up to the kernel; a change of the measurement device's
    /// connection or of the measurement ear is told to the kernel so that it reads them again.
    /// It is the kernel's IMC server for its REM data types: the protocols its service's IMC
    /// command handlers serve (protocol 1: 486, IMC2: 487).
    /// </summary>
    [PluginMeta(typeof(ResourceStrings), "rem", "remtt")]
    [PluginProperty(new[] { DataType.Rem1, DataType.Rem2 }, new[] { (int)TOCProtocol.protocol_1, (int)TOCProtocol.IMC2 })]
    public sealed class RemPlugin : IPlugin, IDiDependent, IPluginIMC
    {
        private ITestModality activeTestModality;

        public RemPlugin()
        {
            Trace.WriteLine("> Plugin.Rem.RemPlugin construction");
            LogicSingleton.CreateServiceInterface(service_PostNotification,
                service_SendNotification,
                LogicSingleton_RequestConnectionStateChange,
                null,
                service_ConnectionStateChanged,
                service_PlatformUpdateMeasurementEar);
            LogicSingleton.ServiceInterface.RequestPmmConfigurationWizard += service_RequestPmmConfigurationWizard;
            Trace.WriteLine("< Plugin.Rem.RemPlugin constructed");
        }

        #region Service events

        private void service_PostNotification(object sender, NotificationEventArgs e)
        {
            if (PostNotification != null)
                PostNotification(this, e);
        }

        private void service_SendNotification(object sender, NotificationEventArgs e)
        {
            if (SendNotification != null)
                SendNotification(this, e);
        }

        /// <summary>
        /// A process asks for the control panel to be opened or closed: the kernel owns it.
        /// </summary>
        private void LogicSingleton_RequestConnectionStateChange(object sender, BriteMex.Plugin.Shared.Vsm.Types.ConnectionStatesEventArgs e)
        {
            service_SendNotification(this, new NotificationEventArgs(new RequestControlPanelChangeNotification()));
        }

        private void service_ConnectionStateChanged(MeasurementDevice measurementDevice, BriteMex.Plugin.Shared.Vsm.Types.ConnectionState connectionState)
        {
            service_SendNotification(this, new NotificationEventArgs(new ConnectionStateChangedNotification()));
        }

        private void service_PlatformUpdateMeasurementEar()
        {
            service_SendNotification(this, new NotificationEventArgs(new EarStateChangedNotification()));
        }

        /// <summary>
        /// The IMC link (prepare system, a lost connection) or the no-OTOair dialog asks for the
        /// configuration wizard: the HIT box page for a coupler fitting, the configuration and calibration
        /// pages (launched from outside) to calibrate, else the FreeFit pages of the action, owned by the
        /// window given; the service is told when it is closed.
        /// </summary>
        private void service_RequestPmmConfigurationWizard(object sender, EventArgs<int, FittingMode, ConfigurationAction> e)
        {
            var wizard = new ConfigurationWizardHandler();
            var pages = new BriteMex.Utility.ControlCollection();
            pages.AddRange(e.Value1 == FittingMode.Coupler ? wizard.GetWizardPagesHitBox()
                : e.Value2 == ConfigurationAction.Calibrate ? wizard.GetWizardPages(true) : wizard.GetWizardPagesFreeFit(e.Value, e.Value2));
            try
            {
                BriteMex.Utility.GenericWizard.ShowDialog(new BriteMex.Utility.WindowWrapper(new IntPtr(e.Value)), pages, ResourceStrings.rem);
            }
            finally
            {
                LogicSingleton.ServiceInterface.ConfigurationWizardClosed();
            }
        }

        #endregion

        #region IPlugin

        public void MakeNewSession(bool loadingData)
        {
            LogicSingleton.ServiceInterface.NewSession();
        }

        /// <summary>
        /// The state of the kernel's control panel, kept in the runtime state.
        /// </summary>
        public ConnectionStates ConnectionState
        {
            get { return LogicSingleton.ControlPanelConnectionState; }
            set { LogicSingleton.SetControlPanelConnectionState(value); }
        }

        /// <summary>
        /// The REM devices are shown by the REM views themselves.
        /// </summary>
        public Device MeasurementDevice
        {
            get { return null; }
        }

        public Control[] GetWizardPages()
        {
            return new ConfigurationWizardHandler().GetWizardPages();
        }

        public void WizardOpen(bool open)
        {
        }

        /// <summary>
        /// The kernel's active test modality; the processes follow it through the logic singleton
        /// (the one shown listens, the one left stops listening; the service saves for it).
        /// </summary>
        public ITestModality ActiveTestModality
        {
            get { return this.activeTestModality; }
            set
            {
                this.activeTestModality = value;
                LogicSingleton.TestModality = value != null ? ((ITestModalityId)value).TestModalityId : Types.TestModality.None;
            }
        }

        public void Stop()
        {
        }

        /// <summary>
        /// The VSM plug-in, which shares the devices, tells of a change to the devices it knows: one removed
        /// (its Bluetooth address), one's new port, name and serial, or its list after a scan (taken whole:
        /// the sender kept only its own devices).
        /// </summary>
        public void Notify(INotification notification)
        {
            var changed = notification as ObjectChangedNotification;
            if (changed == null)
                return;
            var knownDevices = LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration.KnownDevices;
            if (changed.Action == ObjectChangedNotification.NotificationAction.Removed)
                knownDevices.Remove(changed.Id);
            else if (changed.Obj is DeviceInfo)
                knownDevices.Modify((DeviceInfo)changed.Obj);
            else if (changed.Obj is DeviceList)
                knownDevices.Merge((DeviceList)changed.Obj, new[] { string.Empty });
        }

        public event NotificationEventHandler PostNotification;

        public event NotificationEventHandler SendNotification;

        public NoahAction ToNoah(IAction action)
        {
            return LogicSingleton.ServiceInterface.DataHandler.ToNoah(action);
        }

        public IAction FromNoah(NoahAction noahMeasurementData)
        {
            return LogicSingleton.ServiceInterface.DataHandler.FromNoah(noahMeasurementData);
        }

        public IAction[] GetActionsForExport()
        {
            return LogicSingleton.ServiceInterface.DataHandler.GetActionsForExport();
        }

        public IAction[] GetActionsForPrinting()
        {
            return LogicSingleton.ServiceInterface.DataHandler.GetActionsForPrinting();
        }

        public void PrepareForSaving(IAction action)
        {
            LogicSingleton.ServiceInterface.DataHandler.PrepareForSaving(action);
        }

        [Obsolete("Implement IMultipleActionsChanged in stead")]
        public void ActionChanged(IAction action)
        {
            LogicSingleton.ServiceInterface.DataHandler.ActionChanged(action);
        }

        public void ActorsChanged(Actors actors)
        {
        }

        public void EditingEnded(DataType[] dataTypes)
        {
            LogicSingleton.ServiceInterface.DataHandler.EditingEnded(dataTypes);
        }

        public EndEditingResult CanEndEditing()
        {
            return EndEditingResult.Ok;
        }

        #endregion

        #region IViewOptions, IMeasurementSettings, IGeneralConfiguration

        public object ViewOptions
        {
            get { return LogicSingleton.ServiceInterface.Configuration.RemViewSettings; }
            set
            {
                if (!(value is RemView))
                {
                    throw new ArgumentException();
                }
                LogicSingleton.ServiceInterface.Configuration.RemViewSettings = (RemView)value;
            }
        }

        public object MeasurementSettings
        {
            get { return LogicSingleton.ServiceInterface.Configuration.RemMeasurementSettings; }
            set
            {
                if (!(value is RemMeasurement))
                {
                    throw new ArgumentException();
                }
                LogicSingleton.ServiceInterface.Configuration.RemMeasurementSettings = (RemMeasurement)value;
            }
        }

        public object Configuration
        {
            get { return LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration; }
            set
            {
                if (!(value is PersistedConfiguration))
                {
                    throw new ArgumentException();
                }
                LogicSingleton.ServiceInterface.Configuration.PersistedConfiguration = (PersistedConfiguration)value;
            }
        }

        public object PersonalSettings
        {
            get { return null; }
            set { }
        }

        #endregion

        /// <summary>
        /// The kernel's resolver, through which the test modalities of this assembly resolve their
        /// services (DiContainerClass).
        /// </summary>
        void IDiDependent.SetResolver(IDiResolver resolver)
        {
            DiContainerClass.SetResolver(resolver);
        }

        /// <summary>
        /// The kernel's IMC handler, once a client has agreed a protocol this plug-in serves: the
        /// service's command handler for that protocol takes the client's commands.
        /// </summary>
        public void SetIMCHandler(IIMCHandlerPlugin imcHandler)
        {
            LogicSingleton.ServiceInterface.SetIMCHandler(imcHandler);
        }

        public void Dispose()
        {
            LogicSingleton.Dispose();
        }
    }
}
